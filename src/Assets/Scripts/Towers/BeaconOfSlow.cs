/*
 * Slows any enemy that enters this object's trigger, using `EnemyController.Freeze`.
 */
using UnityEngine;

public class BeaconOfSlow : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        EnemyController enemy = collision.GetComponent<EnemyController>();
        if(enemy != null)
        {
            Freeze(enemy);
        }
    }

    public void Freeze(EnemyController controller)
    {
        controller.Freeze(10);
    }

}
