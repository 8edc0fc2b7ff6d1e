/*
 * Asset storing the tower's position, written by TowerController at start, and its starting
 * health.
 */
using UnityEngine;

[CreateAssetMenu]
public class TowerData : ScriptableObject
{
    public Vector2 position;
    public float health;

    public void SetPosition(Vector2 position)
    {
        this.position = position;
    }
}
