using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// Fires through BulletsManager. Automatic weapons repeat Shoot until the left mouse button is
/// released or CancelShooting is called.
/// </summary>
public class WeaponController : MonoBehaviour
{
    public GameObject bulletTrailInstance;
    public Transform pointOfDirection;

    private WeaponData data;

    private Action OnBulletCollision;

    /// <summary>
    /// ready blocks Shoot during cooldown, and inicialized blocks Fire until Inicialize supplies
    /// data.
    /// </summary>
    public bool ready = false;
    private bool inicialized = false;

    private bool triggerActive = false;

    private Action OnFire;

    public void Inicialize(WeaponData data, Action OnBulletCollision)
    {
        ready = true;
        
        this.data = data;

        this.OnBulletCollision = OnBulletCollision;

        inicialized = true;
    }

    /// <summary>
    ///  Choosend a new weapon to shoot with
    /// </summary>
    /// <param name="data"></param>
    public void ChangeWeapon(WeaponData data)
    {
        this.data = data;
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0) && triggerActive)
        {
            CancelShooting();
        }
    }

   
    public void CancelShooting()
    {
        triggerActive = false;
        // With no arguments this stops every Invoke on this component, here the repeating Shoot.
        CancelInvoke();
    }

    /// <summary>
    ///  Called when the bullet has a collision with the enemies
    /// </summary>
    /// <param name="OnCollision"></param>
    public void OnCollision(Action OnCollision)
    {
        OnBulletCollision();
    }
    /// <summary>
    ///  Fire to the direction based on the selected weapon arguments
    /// </summary>
    private void Shoot()
    {
        if(ready)
        {
            if (data.multipleShots)
            {
                // Three bullets leave the same point, aimed from origins shifted 0.01 up,
                // unshifted and 0.01 down, which gives a narrow vertical spread.
                BulletsManager.Instance.Fire(data, pointOfDirection.position, pointOfDirection.position - (transform.position + new Vector3(0, 0.01f, 0)), OnBulletCollision);
                BulletsManager.Instance.Fire(data, pointOfDirection.position, pointOfDirection.position - transform.position, OnBulletCollision);
                BulletsManager.Instance.Fire(data, pointOfDirection.position, pointOfDirection.position - (transform.position - new Vector3(0f, 0.01f, 0)), OnBulletCollision);
            }  
            else
            {
                BulletsManager.Instance.Fire(data, pointOfDirection.position, pointOfDirection.position - transform.position, OnBulletCollision);
            }

            if (OnFire != null)
                OnFire();

            // While ready is false Shoot does nothing, so repeats that land inside the cooldown
            // fire no bullet.
            StartCoroutine("Cooldown");
        }

        
    }

    /// <summary>
    ///  Wait the fire_rate seconds -> If has cooldown to reaload weapons
    /// </summary>
    /// <returns></returns>
    IEnumerator Cooldown()
    {
        ready = false;
        // A realtime wait ignores Time.timeScale, so the cooldown runs even when the game is
        // paused or slowed.
        yield return new WaitForSecondsRealtime(data.fire_rate);
        ready = true;
    }

    public void Fire()
    {
        if (inicialized)
        {
            triggerActive = true;
            Shoot();
            if (data.automatic)
            {
                /// Shoot every fire_rate seconds until cancelled
                InvokeRepeating("Shoot", 0f, data.fire_rate);
            }
        }
    }

    public void Fire(Action OnFire)
    {
        // The callback is stored and also runs on later shots started by the parameterless Fire.
        this.OnFire = OnFire;
        if (inicialized)
        {
            triggerActive = true;
            Shoot();
            if (data.automatic)
            {
                /// Shoot every fire_rate seconds until cancelled
                InvokeRepeating("Shoot", 0f, data.fire_rate);
            }
        }
    }
}
