/*
 * Health for pooled enemies: reports damage to the health UI and calls the death callback at zero.
 */
using System;
using UnityEngine;

public class EntityHealthController : HealthController
{
    private float maxHealth;
    private float health;

    private Action<GameObject> OnDestroyed;

    /// <summary>
    /// Sets both maximum and current health, so each reuse starts full.
    /// </summary>
    public void SetHealth(float health)
    {
        this.maxHealth = health;
        this.health = health;
    }

    public void SetOnDestroyed(Action<GameObject> OnDestroyed)
    {
        this.OnDestroyed = OnDestroyed;
    }

    private void Awake()
    {
        Reset();
    }

    public void Reset()
    {
        health = maxHealth;
    }

    public void InicializeEntityHealthController(HealthUIController controller)
    {
        this.healthUIController = controller;
        this.healthUIController.InicializeEnemy(gameObject);
    }

    /// <summary>
    /// Health is clamped at 0 before the fraction is sent to the UI, and every hit that leaves
    /// health at 0 invokes `OnDestroyed`. Example: max 10, health 3, damage 5 gives 0, fraction 0,
    /// then destroyed.
    /// </summary>
    public override void TakeDamage(Vector2 position, float damage)
    {
        health -= damage;

        if(health < 0)
        {
            health = 0;
        }

        healthUIController.HitEnemy(gameObject, health / maxHealth);

        if(health == 0)
        {
            OnDestroyed.Invoke(gameObject);
        }
    }

    /// <summary>
    /// Healing is capped at `maxHealth`.
    /// </summary>
    public override void Heal(Vector2 position, float healthPoints)
    {
        health += healthPoints;
        if (health > maxHealth)
        {
            health = maxHealth;
        }
    }
}
