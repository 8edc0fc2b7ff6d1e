/*
 * Holds the settings for one placeable machine building, created from the asset menu: its prefab,
 * icon and combat values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BuildingMachine_", menuName = "Create building/Machine", order = 3)]
public class BuildingMachineData : ScriptableObject
{
    public GameObject instance;
    public Sprite icon;
    public int damage;
    public float range;
    public float health;
    public int cost;
}
