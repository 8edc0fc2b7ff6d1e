/*
 * Asset describing a power-up's sprite, type and weight in PowerUpManager's random roll.
 */
using UnityEngine;

[CreateAssetMenu()]
public class PowerUpData : ScriptableObject
{
    public Sprite sprite;
    public PowerUpType type;
    public float prob;
}
