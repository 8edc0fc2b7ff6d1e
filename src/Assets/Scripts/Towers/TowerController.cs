/*
 * Stores the tower's position in its TowerData at start, and through Initialize or FullHeal resets
 * its TowerHealthController to data.health. It tracks Enemy-tagged colliders inside its trigger,
 * drawing the sprite at 0.6 alpha while any remain and fully opaque again when the last one
 * leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class TowerController : MonoBehaviour
{
    public TowerData data;

    List<Transform> nearBy;

    private void Start()
    {
        nearBy=new List<Transform>();

        data.SetPosition(transform.position);
    }
    public void Initialize()
    {
        GetComponent<TowerHealthController>().InitializeTowerHealth(data.health);
    }

    public void FullHeal()
    {
        GetComponent<TowerHealthController>().InitializeTowerHealth(data.health);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        if(!nearBy.Contains(collision.transform) && collision.gameObject.CompareTag("Enemy"))
        {
            nearBy.Add(collision.transform);
            GetComponent<SpriteRenderer>().color=new Color(1,1,1,0.6f);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(nearBy.Contains(collision.transform))
        {
            nearBy.Remove(collision.transform);

            if(nearBy.Count==0)
                GetComponent<SpriteRenderer>().color=new Color(1, 1, 1, 1);
        }
    }
}
