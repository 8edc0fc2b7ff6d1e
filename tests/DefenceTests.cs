/*
 * Plays the defence phase from the main menu on. It covers the menus, the starting HUD, spawning,
 * player movement and aim, the four weapons, enemy health and pooling, power-ups, how a wave ends,
 * player respawn, tower damage, game over, pause, and the ammo and HUD display. The tests act only
 * through typed commands and a few direct field writes on GameData and PlayerData. Their numbers
 * come from a run seeded by Playing, so timings and positions repeat. Each kill gives 50 points,
 * and an enemy has 30 health.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DefenceTests : Playing
{
    [Fact]
    public void MenuShowsOptionsQuitsAndPlays()
    {
        var options = One<Menu>().optionsMenu;
        // The Options panel opens and Back closes it. Quit is seen through Host.quitting, so the
        // test can still press Play and reach the "Game" scene.
        Do("button Options");
        Assert.True(options.activeSelf);
        Do("button Back");
        Assert.False(options.activeSelf);
        Do("button Quit");
        Assert.True(Host.quitting);
        Do("button Play");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void GameStartsAtWaveOneWithAFullShop()
    {
        Do("button Play");
        // The HUD starts at wave 1 with 200 money and 5000 ammo, shown as "5K", and an empty
        // points bar.
        Assert.Equal(("1", "200", "5K", 0f), (UI.waveTextUI.text, UI.moneyTextUI.text, UI.ammoTextUI.text, UI.pointsUI.transform.localScale.x));
        Assert.Equal((1f, 1f), (Fill(One<HealthUIController>().playersHealthBar), Fill(One<HealthUIController>().towerHealthBar)));
        var shop = UI.GetComponent<ShopUI>();
        Assert.Equal(new[] { "Machine gun", "Mine", "Beacon of slow", "Wall" }, shop.container_buildings.GetComponentsInChildren<ShopSlot>().Select(s => s.descriptionText.text));
        Assert.Equal(new[] { "Pistol", "Rifle", "Shotgun", "Bazooka" }, shop.container_weapons.GetComponentsInChildren<ShopSlot>().Select(s => s.descriptionText.text));
    }

    [Fact]
    public void SpawnersSendEnemiesForTheNearerOfPlayerAndTower()
    {
        // No enemy is out at 0.9 s. Holding D for 1.2 s also moves the player right, so the
        // right-hand spawner later picks the player over the tower.
        Do("button Play", "wait 0.9");
        Assert.Empty(Enemies);
        Do("hold D 1.2");
        Assert.Equal(new[] { "Zombie", "Zombie", "Zombie" }, Enemies.Select(e => e.GetData().name));
        Do("wait 3");
        Assert.Equal(6, Enemies.Length);
        var left = Enemies.First(e => e.transform.position.x < -5);
        // The left enemy is near (-6.9, 0), turned -90 degrees about z, facing its target.
        Near(new(-6.9f, 0), left.transform.position);
        Assert.Equal(-90, left.transform.localEulerAngles.z, 1);
        var right = Enemies.First(e => e.transform.position.x > 7);
        Assert.True(right.transform.position.y < -0.5f, "the enemy on the right goes for the player, who is nearer");
    }

    [Fact]
    public void SpawningStopsAtMaxEnemyCount()
    {
        Do("button Play");
        // With the cap lowered to 4, more than seven seconds of spawning still leave four live
        // enemies.
        Data.maxEnemyCount = 4;
        Do("wait 7.1");
        Assert.Equal(4, Enemies.Length);
    }

    [Fact]
    public void PlayerWalksAndAimsAtTheMouse()
    {
        Do("button Play", "hold D 1", "hold W 0.5");
        var player = PlayerController.transform;
        // The player starts at (0, -3) and moves 3 units a second, so 1 s right and 0.5 s up end
        // near (3, -1.5). The position is also written back to PlayerData.
        Near(new(3, -1.5f), player.position);
        Assert.Equal(Player.playerPosition, (Vector2)player.position);
        foreach (var mouse in new Vector2[] { new(-2, -1), new(6, 2), new(3, -6) })
        {
            Aim(mouse);
            Do("wait 0.02");
            var weapon = PlayerController.weaponController;
            // For each mouse point, the weapon's direction point must lie within 1 degree of the
            // line from the player to the mouse.
            Assert.InRange(Vector3.Angle(weapon.pointOfDirection.position - weapon.transform.position, (Vector3)mouse - player.position), 0, 1);
            Assert.Equal(mouse.x < player.position.x ? -180 : 0, player.eulerAngles.y);
        }
    }

    [Fact]
    public void AClickShootsTowardTheMouseButNotTheTower()
    {
        Do("button Play", "mouse 0 0", "click", "wait 0.3");
        // The mouse is over the tower at (0, 0). The shot spends one round, 4999 shows as "4K",
        // and the tower bar stays full.
        Assert.Equal((4999, "4K", 1f), (Player.ammoCount, UI.ammoTextUI.text, Fill(One<HealthUIController>().towerHealthBar)));
        Do("wait 4.4");
        var enemy = Enemies.First(e => e.transform.position.x < -5);
        Aim(enemy.transform.position);
        Do("click", "wait 0.5");
        // One pistol hit takes 10 of the enemy's 30 health, leaving 0.67.
        Assert.Equal(new[] { 0.67f }, Bars);
        Assert.Equal(4998, Player.ammoCount);
    }

    [Fact]
    public void WeaponsKeepTheirCooldownBurstSpreadAndBlast()
    {
        // The second click comes inside the pistol's cooldown, so only one round is spent until
        // 0.3 s have passed.
        Do("button Play", "mouse 0 5", "click", "click");
        Assert.Equal(4999, Player.ammoCount);
        Do("wait 0.3", "click");
        Assert.Equal(4998, Player.ammoCount);
        foreach (var weapon in Game.weapons.Skip(1))
            PlayerController.AddWeapon(weapon);
        // After all weapons are added, R moves from Pistol to Rifle. Holding fire for 1 s then
        // spends between 5 and 11 rounds.
        Do("wait 0.6", "key R", "press", "wait 1", "release");
        Assert.InRange(4998 - Player.ammoCount, 5, 11);
        var ammo = Player.ammoCount;
        Do("wait 1", "key R", "click");
        // The next R takes the Shotgun: one round spent, three bullets just above the player at
        // (0, -3).
        Assert.Equal((ammo - 1, 3), (Player.ammoCount, Host.Live<BulletController>().Count(b => b.transform.position.y > -2.5f && b.transform.position.y < -1)));
        Do("key R", "wait 8");
        var pile = Enemies.Where(e => Vector2.Distance(e.transform.position, Vector2.zero) < 2).ToArray();
        Aim(pile[0].transform.position);
        Do("click", "wait 0.5");
        // The last R takes the Bazooka, fired at a group of enemies within 2 of the tower. More
        // than one of them must die.
        Assert.True(pile.Count(e => !e.gameObject.activeSelf) > 1, "the blast kills beside the one hit");
    }

    [Fact]
    public void AHitEnemyShowsItsBarForThreeSecondsAndDiesBackToThePool()
    {
        Do("button Play", "wait 1.1");
        var enemy = Enemies[0];
        var health = enemy.GetComponent<EntityHealthController>();
        health.TakeDamage(enemy.transform.position, 10);
        // 10 of 30 damage leaves 0.67. The bar hides after 3 s, and the next 20 damage kills the
        // enemy.
        Assert.Equal(new[] { 0.67f }, Bars);
        Do("wait 3.1");
        Assert.Empty(Bars);
        health.TakeDamage(enemy.transform.position, 20);
        Assert.False(enemy.gameObject.activeSelf);
        // The points bar fills to 50 of the 288 the wave needs.
        Assert.Equal(50 / 288f, UI.pointsUI.transform.localScale.x, 3);
        Do("wait 2.9");
        // The dead enemy is only deactivated, and the next spawn reuses it.
        Assert.True(enemy.gameObject.activeSelf, "the next spawn takes it from the pool");
    }

    [Fact]
    public void APowerUpDropsWhereAnEnemyDiesAndThePlayerTakesIt()
    {
        Do("button Play");
        // Setting the Coins chance to 1 and the rest to 0 makes every drop Coins.
        One<PowerUpManager>().data.ForEach(d => d.prob = d.type == PowerUpType.Coins ? 1 : 0);
        Do("hold A 1", "hold W 0.7", "wait 8");
        var enemy = Enemies.OrderBy(e => Vector2.Distance(e.transform.position, PlayerController.transform.position)).First();
        Kill(enemy);
        Assert.Single(Host.Live<PowerUpController>());
        Do("wait 0.1");
        Assert.Empty(Host.Live<PowerUpController>());
        // Coins add 10 money, 200 to 210.
        Assert.Equal(("210", 210), (UI.moneyTextUI.text, Player.money));
    }

    [Fact]
    public void LifeHealsFortyAndAmmoAddsAHundred()
    {
        Do("button Play");
        var manager = One<PowerUpManager>();
        // Take forces every drop to one type, drops it on the player, and waits 0.1 s for the
        // pickup.
        void Take(PowerUpType type)
        {
            manager.data.ForEach(d => d.prob = d.type == type ? 1 : 0);
            manager.DropPowerUp(PlayerController.transform.position);
            Do("wait 0.1");
        }
        PlayerController.GetComponent<PlayerHealthController>().TakeDamage(Vector2.zero, 50);
        Take(PowerUpType.Life);
        // 50 of 100 health lost, plus 40 from Life, makes 0.9. The second Life stops at full, and
        // Ammo adds 100 to 5000.
        Assert.Equal(0.9f, Fill(One<HealthUIController>().playersHealthBar), 3);
        Take(PowerUpType.Life);
        Assert.Equal(1f, Fill(One<HealthUIController>().playersHealthBar), 3);
        Take(PowerUpType.Ammo);
        Assert.Equal(5100, Player.ammoCount);
    }

    [Fact]
    public void ReachingThePointsEndsTheWaveIntoTheBuildingPhase()
    {
        Do("button Play", "wait 4.1");
        One<TowerHealthController>().TakeDamage(Vector2.zero, 100);
        // 240 plus one 50-point kill reaches the 288 the wave needs.
        Data.points = 240;
        Kill(Enemies[0]);
        Assert.Empty(Enemies);
        // Ending the wave clears the enemies and starts a ten-second pickup countdown, during
        // which none spawn.
        Assert.Equal("You have 10 to pickup resources", UI.timerText.text);
        Do("wait 5");
        Assert.Equal("You have 5 to pickup resources", UI.timerText.text);
        Assert.Empty(Enemies);
        Do("wait 5.1");
        Assert.True(Data.buildingFase);
        Assert.False(UI.timerText.gameObject.activeSelf);
        // Entering the building phase restores the tower to full and hides the player.
        Assert.Equal(1, Fill(One<HealthUIController>().towerHealthBar));
        Assert.False(Game.defenseFaseController.player.activeSelf);
    }

    [Fact]
    public void TheWaveEndsAtBasePointsTimesTheMultiplierWhichThenGrows()
    {
        Do("button Play", "wait 1.1");
        Assert.Equal(240, Data.basePoints);
        // 237 plus 50 is 287, one short of 288, which is 240 × 1.2. The second kill ends the wave,
        // and the base becomes 288.
        Data.points = 237;
        Kill(Enemies[0]);
        Assert.False(UI.timerText.gameObject.activeSelf);
        Kill(Enemies[0]);
        Assert.True(UI.timerText.gameObject.activeSelf);
        Assert.Equal(288, Data.basePoints);
        Do("wait 10.1", "key Space");
        // Space starts wave 2 with the base at 345, which is 288 × 1.2 rounded down. The enemy cap
        // becomes 28 and points reset to 0.
        Assert.Equal((345, 28, 0), (Data.basePoints, Data.maxEnemyCount, Data.points));
    }

    [Fact]
    public void APlayerAtZeroRespawnsHealedAtTheSpawnPoint()
    {
        Do("button Play", "hold A 1", "hold W 0.7", "wait 8");
        var bar = One<HealthUIController>().playersHealthBar;
        Assert.InRange(Fill(bar), 0.7f, 0.9f);
        // 100 damage takes the player to zero, and a five-second respawn count starts.
        PlayerController.GetComponent<PlayerHealthController>().TakeDamage(Vector2.zero, 100);
        Assert.Equal("Respawning in 5", UI.timerText.text);
        Do("wait 3");
        Assert.Equal("Respawning in 2", UI.timerText.text);
        Do("wait 2.1");
        Assert.False(UI.timerText.gameObject.activeSelf);
        // After respawning, the player is back at (0, -3) with full health.
        Near(new(0, -3), PlayerController.transform.position);
        Assert.Equal(1, Fill(bar));
    }

    [Fact]
    public void EnemiesAtTheTowerWearItDownUntilTheGameIsOver()
    {
        Do("button Play", "wait 5.2");
        // Enemies near the tower make its sprite partly see-through.
        Assert.True(One<TowerController>().GetComponent<SpriteRenderer>().color.a < 1, "see-through with enemies near");
        var bar = One<HealthUIController>().towerHealthBar;
        Do("wait 1.5");
        // Each enemy hit takes 2% of the tower. The bar holds at 0.98 over the next 0.8 s and then
        // drops to 0.96.
        Assert.Equal(0.98f, Fill(bar), 3);
        Do("wait 0.8");
        Assert.Equal(0.98f, Fill(bar), 3);
        Do("wait 0.3");
        Assert.Equal(0.96f, Fill(bar), 3);
        Do("wait 3");
        Assert.Empty(Bars);
        One<TowerHealthController>().TakeDamage(Vector2.zero, 1000);
        Assert.True(One<InGameMenus>().gameoverMenu.activeSelf);
        // Game over freezes time and resets the wave count to 0.
        Assert.Equal((0f, 0), (Time.timeScale, Data.wave));
    }

    [Fact]
    public void EscapePausesAndTheMenuResumesRestartsOrQuits()
    {
        Do("button Play", "wait 2", "key Escape");
        var menus = One<InGameMenus>();
        Assert.True(menus.pauseMenu.activeSelf);
        var positions = Enemies.Select(e => e.transform.position).ToArray();
        Do("wait 1");
        // While paused, enemy positions do not change over a second of game time.
        Assert.Equal(positions, Enemies.Select(e => e.transform.position));
        Do("button Options");
        Assert.True(menus.optionsMenu.activeSelf && !menus.pauseMenu.activeSelf);
        Do("button Back", "key Escape", "wait 1");
        Assert.False(menus.pauseMenu.activeSelf);
        // After resuming, the first three enemies have moved.
        Assert.NotEqual(positions, Enemies.Take(3).Select(e => e.transform.position));
        Do("key Escape", "button Restart");
        // Restart returns to wave 1 with time running and no enemies.
        Assert.Equal(("1", 1, 1f), (UI.waveTextUI.text, Data.wave, Time.timeScale));
        Assert.Empty(Enemies);
        Do("key Escape", "button Quit");
        Assert.True(Host.quitting);
    }

    [Fact]
    public void RTakesTheNextOwnedWeaponAndStopsABurst()
    {
        Do("button Play");
        PlayerController.AddWeapon(Game.weapons[1]);
        Do("key R");
        // With Pistol and Rifle owned, R takes the Rifle.
        Assert.Equal("Rifle", PlayerController.arms.sprite.name);
        Do("mouse 0 5", "press", "wait 0.5", "key R");
        var ammo = Player.ammoCount;
        Do("wait 1");
        // R pressed during a Rifle burst switches back to the Pistol and spends no more ammo.
        Assert.Equal((ammo, "Pistol"), (Player.ammoCount, PlayerController.arms.sprite.name));
    }

    [Fact]
    public void TheHudShowsAmmoInThousandsAndFollowsThePlayer()
    {
        Do("button Play", "mouse 0 0");
        Player.ammoCount = 12000;
        Do("click", "wait 0.3");
        // From 12000, one shot leaves 11999, shown as "11K"; below 1000 the plain number shows.
        Assert.Equal("11K", UI.ammoTextUI.text);
        Player.ammoCount = 1000;
        Do("click", "wait 0.3");
        Assert.Equal("999", UI.ammoTextUI.text);
        Do("hold D 1");
        var display = Camera.main.ScreenToWorldPoint(UI.playerAmmoHealthUI.transform.position);
        // After walking right, the player is near (3, -3), and the ammo and health display sits
        // near one unit above.
        Near(new(3, -2), display);
    }
}
