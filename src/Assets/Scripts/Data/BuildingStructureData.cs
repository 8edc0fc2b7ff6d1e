/*
 * Holds the settings for one tile-based structure: the tile placed on the map, its menu icon and
 * its cost.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[CreateAssetMenu(fileName = "BuildingStructure_", menuName = "Create building/Structure", order = 2)]
public class BuildingStructureData : ScriptableObject
{
    public TileBase tile;
    public Sprite icon;
    public int cost;
    public int dureability;
}
