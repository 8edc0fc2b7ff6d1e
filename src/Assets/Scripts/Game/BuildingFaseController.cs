/*
 * Runs the building phase. It fills the build and weapon bars, and arms a placement action when a
 * building is chosen. A left click outside the UI runs that action at the cursor's world position.
 * While the phase is active, the mouse wheel zooms, left-drag pans the main camera and the right
 * button resets it. `StopFase` also scales the difficulty for the next wave.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuildingFaseController : MonoBehaviour
{
    private GameUIController gameUIController;

    private GameData gameData;
    public PlayerController playerController;
    public PlayerData playerData;
    public TilemapsController tilemapController;
    public CinemachineVirtualCamera virtualCamera;
    public List<BuildingMachineData> machines;
    public List<BuildingStructureData> structures;

    private Action<Vector2> OnPlace;

    private List<WeaponData> weapons;

    private bool active;

    public void Inicialize(bool active, GameData gameData, PlayerData playerData, GameUIController controller, CinemachineVirtualCamera virtualCamera, List<WeaponData> weapons)
    {
        gameUIController = controller;
        this.virtualCamera = virtualCamera;
        this.gameData = gameData;
        this.playerData = playerData;
        this.active = active;
        this.weapons = weapons;
        InicializeBuildingUI();
    }

    /// <summary>
    /// The bar is sized for machines plus structures only; weapon buttons go through
    /// `AddWeaponButton`. Each lambda captures its own loop item, because foreach variables are
    /// per-iteration in C#.
    /// </summary>
    private void InicializeBuildingUI()
    {
        int count = machines.Count + structures.Count;
        gameUIController.InicializeBuildingBar(count);
        foreach (BuildingMachineData machine in machines)
        {
            gameUIController.AddBuildingButton(machine.icon, machine.cost, machine.name, () =>
            {
                OnSelectMachine(machine);
            });
        }

        foreach (BuildingStructureData structure in structures)
        {
            gameUIController.AddBuildingButton(structure.icon, structure.cost, structure.name, () =>
            {
                OnSelectStructure(structure);
            });
        }

        foreach(WeaponData weapon in weapons)
        {
            gameUIController.AddWeaponButton(weapon.icon, weapon.cost, weapon.name, () =>
            {
                // A weapon is bought only if the player can afford it and doesn't already own it.
                // Then it is added, paid for and the money display is refreshed.
                if(playerData.money >= weapon.cost)
                {
                    if(!playerController.HasWeapon(weapon))
                    {
                        playerController.AddWeapon(weapon);
                        playerData.money -= weapon.cost;
                        gameUIController.UpdateMoney(playerData.money);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Replaces `OnPlace`, so only the most recent selection is placed. Money is checked before the
    /// attempt but only deducted inside the callback passed to the tilemap controller. The display
    /// is refreshed right after the call.
    /// </summary>
    private void OnSelectMachine(BuildingMachineData data)
    {
        gameUIController.ShowGhostBlock(data.icon);

        gameUIController.buildingIsSelected = true;

        OnPlace = (Vector2 v) =>
        {
            if(data.cost <= playerData.money)
            {
                tilemapController.TryAddMachine(data, () =>
                {
                    playerData.money -= data.cost;
                });
                gameUIController.UpdateMoney(playerData.money);
            }
        };
    }

    /// <summary>
    /// Same flow as `OnSelectMachine`, but for tile structures through `TryAddStructure`.
    /// </summary>
    private void OnSelectStructure(BuildingStructureData data)
    {
        gameUIController.ShowGhostBlock(data.icon);

        gameUIController.buildingIsSelected = true;

        OnPlace = (Vector2 v) =>
        {
            if (data.cost <= playerData.money)
            {
                tilemapController.TryAddStructure(data, () =>
                {
                    playerData.money -= data.cost;
                });
                gameUIController.UpdateMoney(playerData.money);
            }
        };
    }

    public void StartFase()
    {
        active = true;
        gameUIController.ShowBuildingUI();
    }

    /// <summary>
    /// Scales the base points and enemy cap by the multiplier, truncating, and clears points.
    /// Example: 200 and 20 with 1.2 become 240 and 24.
    /// </summary>
    public void StopFase()
    {
        active = false;
        gameUIController.HideBuildingUI();
        gameUIController.HideGhostBlock();
        gameData.basePoints = (int)(gameData.basePoints * gameData.pointsPerLevelMultiplier);
        gameData.maxEnemyCount = (int)(gameData.maxEnemyCount * gameData.pointsPerLevelMultiplier);
        gameData.points = 0;
    }

    /// <summary>
    /// Camera drag state: `Origin` is the world point under the cursor when the drag began,
    /// `Difference` is the cursor offset from the camera, and `ResetCamera` is the starting
    /// position.
    /// </summary>
    private Vector3 Origin;
    private Vector3 Difference;
    private Vector3 ResetCamera;
    private bool drag;

    private void Start()
    {
        ResetCamera = Camera.main.transform.position;
    }

    /// <summary>
    /// Panning runs in `LateUpdate`, after `Update` has handled clicks and zoom for the frame.
    /// </summary>
    private void LateUpdate()
    {
        if (active)
        {
            HandleMoveWithMouse();
        }
    }

    public void Update()
    {
        if (active)
        {
            HandleZoom();

            // One left click can both place a building and start a pan, since
            // `HandleMoveWithMouse` also reads the left button.
            if (Input.GetMouseButtonDown(0))
            {
                if (OnPlace != null && gameUIController.buildingIsSelected && !EventSystem.current.IsPointerOverGameObject())
                {
                    OnPlace.Invoke(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                }
            }else if (Input.GetMouseButton(1))
            {
                gameUIController.HideGhostBlock();
            }
        }
    }

    private void HandleZoom()
    {
        // Scrolling up gives -1, which shrinks the orthographic size and zooms in. Size changes by
        // `deltaTime * 100` per frame, clamped to 2–14; at 60 fps that is about 1.67 per frame.
        // The main camera is kept in sync.
        int sign = Input.GetAxis("Mouse ScrollWheel") == 0 ? 0 : Input.GetAxis("Mouse ScrollWheel") > 0 ? -1 : 1;
        virtualCamera.m_Lens.OrthographicSize = Mathf.Clamp(virtualCamera.m_Lens.OrthographicSize + Time.deltaTime * 100 * sign, 2f, 14f);
        Camera.main.orthographicSize = virtualCamera.m_Lens.OrthographicSize;
    }

    private void HandleMoveWithMouse()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            if (Input.GetMouseButton(0))
            {
                // Because `Origin - Difference` is recomputed each frame, the world point grabbed
                // at press time stays under the cursor as it moves.
                Difference = (Camera.main.ScreenToWorldPoint(Input.mousePosition)) - Camera.main.transform.position;
                if (drag == false)
                {
                    drag = true;
                    Origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                }
            }
            else
            {
                drag = false;
            }

            if (drag)
            {
                Camera.main.transform.position = Origin - Difference;
            }

            // Holding the right button snaps the camera back to its starting position. This whole
            // method is skipped while the pointer is over UI.
            if (Input.GetMouseButton(1))
            {
                Camera.main.transform.position = ResetCamera;
            }
        }
    }
}
