/*
 * Tracks the player's current health against a maximum, clamps it between zero and that maximum on
 * damage and healing, and sends the ratio to the health UI. Reaching zero calls
 * PlayerController.Respawn, which resets health.
 */
using UnityEngine;

public class PlayerHealthController : HealthController
{
    private PlayerData data;

    private float maxHealth;
    private float health;

    public void InicializePlayerHealth(float maxHealth)
    {
        this.maxHealth = maxHealth;
        this.health=this.maxHealth;
        healthUIController.UpdatePlayerHealth(health/this.maxHealth);
    }

    public override void TakeDamage(Vector2 position, float damage)
    {
        health-=damage;

        if(health<0)
            health=0;

        // For a maximum of 100 and 30 damage, the bar receives 0.7.
        healthUIController.UpdatePlayerHealth(health/maxHealth);

        if(health==0)
        {
            GetComponent<PlayerController>().Respawn();
        }
    }

    public override void Heal(Vector2 position, float healthPoints)
    {
        health+=healthPoints;

        if(health>maxHealth)
            health=maxHealth;

        healthUIController.UpdatePlayerHealth(health/maxHealth);
    }
}
