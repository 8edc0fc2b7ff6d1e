/*
 * Starts the game on `Awake` and alternates between the building and defense phases using
 * `GameData.buildingFase`. The phase not being started is stopped, and the camera zoom is set for
 * each. The defense controller calls `FinishPhase` when a wave ends. During building, Space skips
 * to defense.
 */
using Cinemachine;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public GameData gameData;
    public PlayerData playerData;
    public BuildingFaseController buildingFaseController;
    public DefenseFaseController defenseFaseController;
    public CinemachineVirtualCamera virtualCamera;
    public GameUIController gameUIController;
    public List<WeaponData> weapons;

    public void Awake()
    {
        // `Reset` leaves `buildingFase` false, so the first phase started is defense. Its branch
        // also calls the building controller's `StopFase`, which scales the difficulty before wave
        // 1.
        Play();
    }

    private void Play()
    {
        buildingFaseController.Inicialize(true, gameData, playerData, gameUIController, virtualCamera, weapons);
        defenseFaseController.Inicialize(false, gameData, playerData, gameUIController, FinishPhase, weapons);
        StartFase();
    }

    private void ChangeFase()
    {
        gameData.buildingFase = !gameData.buildingFase;
        StartFase();
    }

    private void StartFase()
    {
        if (gameData.buildingFase)
        {
            buildingFaseController.StartFase();
            defenseFaseController.StopFase();
            virtualCamera.m_Lens.OrthographicSize = 12;
            Camera.main.orthographicSize = virtualCamera.m_Lens.OrthographicSize;
            // The virtual camera is turned off while building so the main camera can be panned and
            // zoomed directly by the building controller.
            virtualCamera.gameObject.SetActive(false);
        }
        else
        {
            gameUIController.UpdatePoints(0);
            buildingFaseController.StopFase();
            defenseFaseController.StartFase();
            virtualCamera.m_Lens.OrthographicSize = 4;
            Camera.main.orthographicSize = virtualCamera.m_Lens.OrthographicSize;
            virtualCamera.gameObject.SetActive(true);
        }
    }

    public void FinishPhase()
    {
        ChangeFase();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && gameData.buildingFase)
        {
            ChangeFase();
        }
    }

}
