/*
 * A scene-wide pool of bullet objects reached through `Instance`. `Fire` takes a bullet, sets it
 * in motion and returns it to the pool on its first collision before notifying the caller.
 */
using System;
using UnityEngine;
using UnityEngine.Pool;
using Object = UnityEngine.Object;

public class BulletsManager : MonoBehaviour
{
    public GameObject bulletTrailInstance;
    private static BulletsManager instance;

    public static BulletsManager Instance { get => instance; }

    private ObjectPool<GameObject> bulletPool;

    private bool inicialized = false;

    private void Awake()
    {
        // A second manager removes only its own component. The first registered instance keeps
        // serving `Instance`.
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
            Inicialize();
        }
    }

    /// <summary>
    /// The guard makes repeated calls harmless, so the pool is created once.
    /// </summary>
    public void Inicialize()
    {
        if (!inicialized)
        {
            inicialized = true;
            bulletPool = new ObjectPool<GameObject>(() =>
            {
                return Instantiate(bulletTrailInstance);
            }, bullet =>
            {
                // Velocity and spin are zeroed so a reused bullet doesn't keep its last shot's
                // motion. It starts at the manager's position until `BulletController.Inicialize`
                // moves it.
                bullet.SetActive(true);
                Rigidbody2D body = bullet.GetComponent<Rigidbody2D>();
                body.velocity = new Vector3(0, 0, 0);
                body.angularVelocity = 0;
                bullet.transform.SetPositionAndRotation(this.transform.position, Quaternion.Euler(new(0, 0, 0)));
            }, bullet =>
            {
                bullet.SetActive(false);
            }, bullet =>
            {
                // The pool starts with capacity 50 and destroys released bullets beyond its
                // maximum of 10000.
                Destroy(bullet);
            }, false, 50, 10000);
        }
        
    }

    public void Fire(WeaponData data, Vector2 start, Vector2 direction, Action OnBulletCollision)
    {
        GameObject bullet = bulletPool.Get();
        // The callback returns the bullet to the pool before notifying the caller, for example so
        // ammo on the UI can be refreshed.
        bullet.GetComponent<BulletController>().Inicialize(data, start, direction, bullet =>
        {
            bulletPool.Release(bullet);
            OnBulletCollision.Invoke();
        });
    }
}
