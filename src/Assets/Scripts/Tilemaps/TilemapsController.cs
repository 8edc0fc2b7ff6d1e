/*
 * Builds, for every child tilemap, a dictionary from cell to GameBuilding and hands it to that
 * tilemap's TilemapHealthController, so both share one map that placement and damage update.
 * Existing tiles start as buildings with 100 health, registered with the health UI. TryAddMachine
 * and TryAddStructure place a new building under the mouse on the walls tilemap when the cell has
 * floor, no wall tile and no entry. They then run the given callback and record the cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TilemapsController : MonoBehaviour
{
    /// <summary>
    /// Keyed by tilemap; each value is the same dictionary object given to that tilemap's health
    /// controller.
    /// </summary>
    private Dictionary<Tilemap, Dictionary<Vector3Int, GameBuilding>> tilemaps;
    public GameObject testInstance;

    public Tilemap floor, walls;

    private void Awake()
    {
        tilemaps=new Dictionary<Tilemap, Dictionary<Vector3Int, GameBuilding>>();

        var _tilemaps=GetComponentsInChildren<Tilemap>();

        foreach(var tilemap in _tilemaps)
        {
            var dict=new Dictionary<Vector3Int, GameBuilding>();

            tilemaps.Add(tilemap,dict);

            var healthController=tilemap.GetComponent<TilemapHealthController>();
            if(healthController!=null)
            {
                healthController.InicializeTilemapHealthController(dict);
            }

            // Every cell inside the tilemap bounds is scanned, including empty ones, which the
            // HasTile check skips.
            var items=tilemap.cellBounds.allPositionsWithin;

            foreach(var element in items)
            {
               if(tilemap.HasTile(element)) 
               {
                    var positionInt=tilemap.WorldToCell(element);
                    // CellToWorld returns the cell's origin corner, not its centre.
                    var worldPosition=(Vector2)tilemap.CellToWorld(positionInt);

                    var gameBuilding=new GameBuilding(100, worldPosition);
                    if(healthController!=null)
                        healthController.healthUIController.InicializeBuilding(gameBuilding);
                    dict.Add(positionInt, gameBuilding);
               }
            }
        }
    }

    internal void TryAddMachine(BuildingMachineData data, System.Action action)
    {
        Debug.Log("Add Machine");

        var worldPosition=(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        var grid=walls.WorldToCell(worldPosition);
        // Machines add no tile, so the dictionary check is what stops a second building on a
        // machine's cell.
        if(floor.HasTile(grid) && !walls.HasTile(grid)&& !tilemaps[walls].ContainsKey(grid))
        {       
            // Half a unit is added on each axis, which is the cell centre when cells are one unit
            // wide.
            var position=(Vector2)walls.CellToWorld(walls.WorldToCell(worldPosition))+Vector2.one/2;

            var gameBuilding=new GameBuilding(data.health,position);

            //Instantiate
            var go=Instantiate(data.instance);
            go.transform.position=position;
            
            var healthController=go.GetComponent<HealthController>();
            // The machine reuses the walls tilemap's health UI controller so its hits are reported
            // through the same UI.
            healthController.healthUIController=walls.GetComponent<HealthController>().healthUIController;

            go.GetComponent<MachineHealthController>().SetGameBuilding(gameBuilding);

            go.GetComponent<HealthController>().healthUIController.InicializeBuilding(gameBuilding);     

            // The callback runs only when placement succeeds.
            action.Invoke(); 

            tilemaps[walls].Add(grid,gameBuilding); 
        }
    }

    internal void TryAddStructure(BuildingStructureData data, System.Action action)
    {
        Debug.Log("Add Structure");

        var worldPosition=(Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        
        var grid=walls.WorldToCell(worldPosition);

        if(floor.HasTile(grid) && !walls.HasTile(grid)&& !tilemaps[walls].ContainsKey(grid))
        {
            // Structures become wall tiles, so later placements on this cell fail the HasTile
            // check.
            walls.SetTile(walls.WorldToCell(worldPosition),data.tile);
            
            var position=(Vector2)walls.CellToWorld(walls.WorldToCell(worldPosition));
            var gameBuilding=new GameBuilding(data.dureability,position);

            walls.GetComponent<HealthController>().healthUIController.InicializeBuilding(gameBuilding);

            action.Invoke();

            tilemaps[walls].Add(grid,gameBuilding);
        }
    }
}
