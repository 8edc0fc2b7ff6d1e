/*
 * Routes damage for a placed machine to its GameBuilding record, which the walls cell dictionary
 * and health UI also hold, and calls the destroyed callback whenever that record's health
 * percentage is zero or below after a hit; healing is ignored.
 */
using System;
using UnityEngine;

public class MachineHealthController : HealthController
{
    public BuildingMachineData data;
    private GameBuilding gameBuilding;
    private Action OnDestroy;

    public void SetGameBuilding(GameBuilding gameBuilding)
    {
        this.gameBuilding = gameBuilding;
    }

    public void SetOnDestroyed(Action OnDestroy)
    {
        this.OnDestroy = OnDestroy;
    }

    public override void Heal(Vector2 position, float healthPoints)
    {
    }

    public override void TakeDamage(Vector2 position, float damage)
    {
        gameBuilding.TakeDamage(damage);

        if (gameBuilding.GetHealthPercentage() <= 0)
        {
            OnDestroy?.Invoke();
        }

        if (gameBuilding != null)
            healthUIController.HitStructure(gameBuilding);
    }
}
