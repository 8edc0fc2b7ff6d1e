/*
 * Tracks tower health clamped at zero, sends the ratio to the health UI, and on reaching zero
 * calls Lose on the LoseCondition found by tag; healing is ignored.
 */
using UnityEngine;

public class TowerHealthController : HealthController
{
    private TowerData data;
    private float maxHealth;
    private float health;

    public void InitializeTowerHealth(float maxHealth)
    {
        this.maxHealth = maxHealth;
        this.health=this.maxHealth;
        healthUIController.UpdateTowerHealth(health/this.maxHealth);
    }

    public override void Heal(Vector2 position, float healthPoints)
    {
    }

    public override void TakeDamage(Vector2 position, float damage)
    {
        health-=damage;

        if(health<0)
            health=0;

        healthUIController.UpdateTowerHealth(health/maxHealth);

        if(health==0)
        {
            // An object tagged LoseCondition that has a LoseCondition component must exist in the
            // scene.
            GameObject.FindGameObjectWithTag("LoseCondition").GetComponent<LoseCondition>().Lose();
        }
    }
}
