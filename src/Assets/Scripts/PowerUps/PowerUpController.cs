/*
 * Holds the pickup callback for one power-up; running the action from GetAction invokes the
 * callback and then destroys the power-up object.
 */
using UnityEngine;

public class PowerUpController : MonoBehaviour
{
    System.Action OnPickup;

    public void Inicialize(System.Action OnPickup)
    {
        this.OnPickup=OnPickup;
    }

    public void OnPickupPowerUp()
    {
        OnPickup();
        Destroy(gameObject);
    }

    public System.Action GetAction()
    {
        return OnPickupPowerUp;
    }
}
