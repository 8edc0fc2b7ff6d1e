/*
 * Moves a pooled bullet and applies its hit. Direct damage goes to anything with health except the
 * tower. Explosive weapons also damage every enemy within radius 2. The bullet then hands itself
 * back through the collision callback.
 */
using System;
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public Rigidbody2D rb;
    public TrailRenderer trail;
    
    private WeaponData data;
    private Action<GameObject> OnCollision;

    public void Inicialize(WeaponData data, Vector2 start, Vector2 direction, Action<GameObject> OnCollision)
    {
        transform.position = start;
        this.data = data;
        trail = GetComponent<TrailRenderer>();
        // Clearing the trail stops a streak being drawn from the bullet's previous pooled
        // position.
        trail.Clear();
        trail.sortingLayerName = "Trails";
        trail.sortingOrder = 0;
        // The push is 1000 times the unit direction, applied as a force, so bullet speed doesn't
        // depend on the input vector's length.
        rb.AddForce(direction.normalized * 1000.0f);
        this.OnCollision = OnCollision;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        HealthController health = collision.gameObject.GetComponent<HealthController>();
        if (health != null && !collision.gameObject.CompareTag("Tower"))
        {
            health.TakeDamage(collision.contacts[0].point, data.damage);
        }

        if (data.explosive)
        {
            // A cast with zero direction returns the colliders overlapping the circle at the
            // bullet's position. An enemy hit directly is inside it and takes the blast damage as
            // well.
            RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll(transform.position, 2, Vector2.zero);

            foreach (RaycastHit2D hit in raycastHit2Ds)
            {
                if(hit.collider.GetComponent<HealthController>() != null && hit.collider.gameObject.CompareTag("Enemy"))
                {
                    hit.collider.GetComponent<HealthController>().TakeDamage(Vector2.zero, data.damage);
                }
            }
        }


        // Called on every collision, hit or not, so each bullet is returned after its first
        // contact.
        OnCollision.Invoke(gameObject);
    }
}
