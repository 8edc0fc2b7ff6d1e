/*
 * Registers Explode as the machine's destroyed callback. When its health runs out, it deals
 * data.damage to each Enemy-tagged EntityHealthController within data.range and then destroys
 * itself.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MineBomb : MonoBehaviour
{
    public BuildingMachineData data;

    private void Awake()
    {
        GetComponent<MachineHealthController>().SetOnDestroyed(() => Explode());    
    }

    private void Explode()
    {
        var hits = Physics2D.CircleCastAll(transform.position, data.range, Vector2.zero);

        foreach (var hit in hits)
        {
            var controller = hit.collider.gameObject.GetComponent<EntityHealthController>();

            if (controller != null && hit.collider.gameObject.CompareTag("Enemy"))
                controller.TakeDamage(Vector2.zero, data.damage);
        }

        Destroy(gameObject);
    }
}
