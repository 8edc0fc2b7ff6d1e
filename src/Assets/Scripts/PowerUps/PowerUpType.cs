/*
 * Enumerates three power-up kinds, Life, Ammo and Coins, as named constants.
 */
using UnityEngine;

public enum PowerUpType {
    Life,
    Ammo,
    Coins
}
