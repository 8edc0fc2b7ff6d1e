/*
 * Shared asset holding the player's position, health, weapon, ammo and money.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayerData : ScriptableObject
{
    public Vector2 playerPosition;
    public float health;
    public WeaponData weapon;
    public int ammoCount;
    public readonly int maxAmmoCount=10;
    public int money;

    /// <summary>
    /// Runs whenever the asset is enabled, so ammo and money restart at 5000 and 200 each time.
    /// </summary>
    private void OnEnable()
    {
        ammoCount = 5000;
        money = 200;
    }
}
