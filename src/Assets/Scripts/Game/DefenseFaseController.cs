/*
 * Runs the defense phase. It sets up spawners, player, tower and power-ups once in `Inicialize`.
 * `StartFase` and `StopFase` switch the wave on and off. Enemy deaths add points, drop power-ups
 * and, once the threshold is reached, end the wave after a 10-second collection countdown.
 * `FinishPhase` then hands control back to the game manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseFaseController : MonoBehaviour
{

    public EnemiesSpawnersController enemySpawnersController;
    public PowerUpManager powerUpManager;
    public GameObject player;
    public GameObject tower;

    private GameData gameData;
    private PlayerData playerData;
    private GameUIController gameUIController;

    private readonly float healFactorLifePowerup = 40;
    private readonly int ammoAmountAmmoPowerup = 100;


    public Transform spawnPoint;

    private List<WeaponData> weapons;

    private Action FinishPhase;

    public void Inicialize(bool active, GameData gameData, PlayerData playerData, GameUIController controller, Action FinishPhase, List<WeaponData> weapons)
    {
        gameUIController = controller;
        this.gameData = gameData;
        this.playerData = playerData;
        this.FinishPhase = FinishPhase;
        this.weapons = weapons;
        InitializeEnemySpawners();
        InitializePlayer();
        InitializeTower();
        InitializePoweUpManager();
    }

    /// <summary>
    /// Each start counts a new wave, restarts spawning and resets the player before refreshing ammo
    /// and money on the UI.
    /// </summary>
    public void StartFase()
    {
        gameData.wave += 1;
        gameUIController.UpdateWave(gameData.wave);
        enemySpawnersController.StartSpawning();
        player.SetActive(true);
        gameUIController.ShowDefenseUI();
        player.GetComponent<PlayerController>().Reset();
        gameUIController.UpdateAmmo(playerData.ammoCount);
        gameUIController.UpdateMoney(playerData.money);
    }

    /// <summary>
    /// Pooled enemies are cleared without awarding points, and the tower is fully healed for the
    /// next round.
    /// </summary>
    public void StopFase()
    {
        tower.GetComponent<TowerController>().FullHeal();
        enemySpawnersController.StopSpawning();
        enemySpawnersController.KillAll();
        player.SetActive(false);
        player.GetComponent<PlayerController>().CancelShooting();
        gameUIController.HideDefenseUI();
    }

    public void InitializePoweUpManager()
    {
        // `Dictionary.Add` throws on a duplicate key; the three power-up types here are distinct.
        Dictionary<PowerUpType, Action> dict = new();
        dict.Add(PowerUpType.Life, OnPickupLifePowerUp);
        dict.Add(PowerUpType.Ammo, OnPickupAmmoPowerUp);
        dict.Add(PowerUpType.Coins, OnPickupCoinsPowerUp);
        powerUpManager.SetPowerupActions(dict);
    }

    private void InitializePlayer()
    {
        // The player starts each run with only the first weapon in the list, so the list must not
        // be empty.
        List<WeaponData> weaponData = new();
        weaponData.Add(weapons[0]);
        player.GetComponent<PlayerController>().Inicialize(weaponData, OnBulletCollision, () =>
        {
            // `StartCoroutine` returns at the coroutine's first yield, so `canMove` is set true
            // again once the player has been moved away, before the countdown ends.
            player.GetComponent<PlayerController>().canMove = false;
            StartCoroutine("Respawn");
            player.GetComponent<PlayerController>().canMove = true;
        });
    }


    private IEnumerator Respawn()
    {

        // Moving the player and its shared position far off makes enemies, which chase the nearer
        // target, head for the tower. Real-time waits keep the countdown running while time is
        // paused.
        playerData.playerPosition = new(1000, 1000);
        player.transform.position = new Vector2(1000, 1000);

        for (int sec = 0; sec < 5; sec++)
        {
            gameUIController.ShowTimer("Respawning in " + (5-sec));
            yield return new WaitForSecondsRealtime(1f);
        }
        gameUIController.HideTimer();
        player.transform.position = spawnPoint.transform.position;

        yield return null;
    }

    private void InitializeTower()
    {
        tower.GetComponent<TowerController>().Initialize();
    }


    private void InitializeEnemySpawners()
    {
        enemySpawnersController.Inicialize(gameData, OnEnemyDestroyed);
    }

    public void OnEnemyDestroyed(GameObject o, EnemyData enemyData)
    {
        // The progress bar shows points over the threshold `basePoints * multiplier`. Example:
        // with 240 and 1.2 the threshold is 288. At 288 points the bar shows 1.0, `basePoints`
        // becomes 288, spawning stops and the collection countdown starts.
        gameData.points += enemyData.pointsRewarded;
        gameUIController.UpdatePoints(gameData.points / (float)(gameData.basePoints * gameData.pointsPerLevelMultiplier));
        if (gameData.points >= gameData.basePoints * gameData.pointsPerLevelMultiplier)
        {
            gameData.basePoints = Mathf.RoundToInt(gameData.basePoints * gameData.pointsPerLevelMultiplier);
            enemySpawnersController.StopSpawning();
            enemySpawnersController.KillAll();
            StartCoroutine("FinishFase");
        }

        gameData.enemyCount -= 1;
        // A power-up drop is requested at the dead enemy's position.
        powerUpManager.DropPowerUp(o.transform.position);
    }

    /// <summary>
    /// Gives 10 real-time seconds to collect drops, then calls the manager's phase switch.
    /// </summary>
    private IEnumerator FinishFase()
    {
        for (int sec = 0; sec < 10; sec++)
        {
            gameUIController.ShowTimer("You have " + (10 - sec) + " to pickup resources");
            yield return new WaitForSecondsRealtime(1f);
        }
        gameUIController.HideTimer();
        FinishPhase.Invoke();
        yield return null;
    }

    public void OnBulletCollision()
    {
        gameUIController.UpdateAmmo(playerData.ammoCount);
    }

    public void OnPickupLifePowerUp()
    {
        // Heals the player by 40, passing this controller's position as the heal point.
        player.GetComponent<PlayerHealthController>().Heal(transform.position, healFactorLifePowerup);
    }

    public void OnPickupAmmoPowerUp()
    {
        playerData.ammoCount += ammoAmountAmmoPowerup;
        gameUIController.UpdateAmmo(playerData.ammoCount);
    }

    public void OnPickupCoinsPowerUp()
    {
        playerData.money += 10;
        gameUIController.UpdateMoney(playerData.money);
    }
}
