/*
 * Turret that aims at and fires on the nearest Enemy-tagged object that has a HealthController.
 * Each trigger enter or exit reruns a circle overlap of machineData.range to find the nearest
 * target. Firing is a repeating Invoke of Fire: it starts at one shot per second when a first
 * target appears and at ten per second when the target changes on exit. It stops through
 * CancelShooting once nothing is found. Update only turns the gun toward the focused target.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineGunController : MonoBehaviour
{
    public BuildingMachineData machineData;
    public WeaponController weaponController;
    public GameObject gun;
    public WeaponData data;
    private List<GameObject> enemiesClose;
    private Transform focusedEnemy;
    private bool isShooting;

    private void Awake()
    {
        enemiesClose=new List<GameObject>();
        weaponController.Inicialize(data, () => { Debug.Log("Hit"); });
    }

    private void Update()
    {
        HandleRotation();
    }


    private void HandleRotation()
    {
        if (focusedEnemy != null)
        {
            // Vector3.Angle is unsigned, so it is negated for targets to the right; a target
            // directly to the right gives -90 degrees.
            float angle = Vector3.Angle(Vector3.up, focusedEnemy.position - transform.position);

            if (focusedEnemy.transform.position.x > transform.position.x)
            {
                angle = -angle;
            }

            gun.transform.localEulerAngles = new Vector3(0, 0, angle);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var closest = GetClosestEnemy();

        // Firing starts only when nothing is focused, so entries while busy keep the current
        // target.
        if (closest != null && focusedEnemy==null)
        {
            focusedEnemy = closest;
            InvokeRepeating("Fire", 0, 1.0f);
        }

        if (closest == null)
        {
            focusedEnemy = null;
            weaponController.CancelShooting();
            CancelInvoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        var closest = GetClosestEnemy();

        if (closest != null && closest!=focusedEnemy)
        {
            focusedEnemy = closest;
            CancelInvoke();
            InvokeRepeating("Fire", 0, 0.1f);
        }

        if (closest == null)
        {
            focusedEnemy = null;
            weaponController.CancelShooting();
            CancelInvoke();
        }
    }

    private Transform GetClosestEnemy()
    {
        // A zero direction makes this an overlap test of the circle at the turret's position.
        var hits = Physics2D.CircleCastAll(transform.position, machineData.range, Vector2.zero);

        // Starting at 10 means hits farther than 10 units are never chosen, even if the range is
        // larger.
        float dist=10;
        Transform returnTransform=null;
        foreach (var hit in hits)
        {
            if(hit.collider.gameObject.GetComponent<HealthController>()!=null && hit.collider.gameObject.CompareTag("Enemy")){
                Debug.Log(hit.collider.name);
                if(gameObject!=hit.collider.gameObject)
                {
                    var _dist = Vector2.Distance(transform.position,hit.collider.transform.position);
                    // Because of <=, the later of two equally distant hits wins.
                    if(_dist<=dist)
                    {
                        dist=_dist;
                        returnTransform=hit.collider.transform;
                    } 
                }
                
            }
        }

        return returnTransform;
    }


    private void Fire()
    {
        weaponController.Fire();
    }
}
