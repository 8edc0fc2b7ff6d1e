/*
 * Base class for anything that can be damaged or healed at a world position.
 */
using UnityEngine;
using UnityEngine.UIElements;

public abstract class HealthController : MonoBehaviour
{
    public HealthUIController healthUIController;
    public abstract void TakeDamage(Vector2 position, float damage);

    public abstract void Heal(Vector2 position, float healthPoints);
}
