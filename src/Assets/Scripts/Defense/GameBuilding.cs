/*
 * Tracks health for one building placed at a tilemap position.
 */
using System.Collections;
using UnityEngine;

public class GameBuilding
{
    private readonly float maxHealth;
    private float health;

    private Vector2 tilemapPosition;
    private int cost;

    public IEnumerator coroutine;

    /// <summary>
    /// Health starts full at `maxHealth`.
    /// </summary>
    public GameBuilding(float maxHealth, Vector2 position)
    {
        this.maxHealth = maxHealth;
        this.health = this.maxHealth;
        this.tilemapPosition = position;
    }

    public float GetHealth() => health;

    /// <summary>
    /// Returns the current health as a fraction of the maximum, from 0 to 1.
    /// </summary>
    public float GetHealthPercentage()
    {
        Debug.Log(health.ToString() + ", " + maxHealth.ToString());
        return health / maxHealth;
    }

    public Vector2 GetTilemapPosition() => tilemapPosition;

    /// <summary>
    /// Health is clamped at 0 and never goes negative.
    /// </summary>
    public void TakeDamage(float damage)
    {
        health -= damage;
        if(health < 0)
        {
            health = 0;
        }
    }
}
