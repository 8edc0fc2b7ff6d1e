/*
 * Applies damage to the building on a tilemap cell, using the cell dictionary shared with
 * TilemapsController. When that building's health reaches zero, both the tile and its dictionary
 * entry are removed. Healing is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapHealthController : HealthController
{
    private Tilemap tilemap;
    private Dictionary<Vector3Int, GameBuilding> items;

    public void InicializeTilemapHealthController(Dictionary<Vector3Int, GameBuilding> items)
    {
        this.items=items;
    }

    private void Awake()
    {
       tilemap=GetComponent<Tilemap>();
    }

    public override void TakeDamage(Vector2 position, float damage)
    {
        var positionInt=tilemap.WorldToCell(position);

        // Any tile on the cell must have a dictionary entry, or the lookup below throws.
        if(tilemap.HasTile(positionInt))
        {
  
            var building=items[positionInt];

            
            if(building!=null)
            {
                building.TakeDamage(damage);
                if(building.GetHealth()<= 0.0f)
                {
                    tilemap.SetTile(positionInt,null);
                    items.Remove(positionInt);   
                }
                
                // The UI is told about the hit even after a destroyed building has been removed.
                healthUIController.HitStructure(building);
            }
        }
    }

    public override void Heal(Vector2 position, float healthPoints)
    {
        
    }
}
