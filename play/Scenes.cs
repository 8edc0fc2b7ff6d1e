// The host's part for this game: the assets, made once, and the Menu and Game scenes, composed in code as the
// editor would have laid them out, with the fields that the scripts read. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Makes the data assets once in Start and hands Host one compose method per scene. Host runs a
/// scene's compose method on each load of that scene, so the objects are rebuilt every time while
/// these assets stay the same objects throughout.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Given to the bullet prefab. Start turns off collisions between two objects on this layer, so
    /// bullets pass through each other.
    /// </summary>
    public const int BulletsLayer = 8;

    /// <summary>
    /// These are shared by every load of the Game scene. A value a script writes into one of them
    /// is still there after a restart, because Start, which makes them, is not part of either
    /// compose method.
    /// </summary>
    private static GameData gameData;
    private static PlayerData playerData;
    private static TowerData towerData;
    private static List<EnemyData> enemies;
    private static List<WeaponData> weapons;
    private static WeaponData turret;
    private static List<BuildingMachineData> machines;
    private static List<BuildingStructureData> structures;
    private static List<PowerUpData> powerUps;
    private static Tile floorTile;

    public static void Start()
    {
        gameData = Asset<GameData>("GameData", data => { });
        playerData = Asset<PlayerData>("PlayerData", data => data.health = 100);
        towerData = Asset<TowerData>("TowerData", data => data.health = 500);
        enemies = new()
        {
            Asset<EnemyData>("Zombie", e => (e.size, e.speed, e.health, e.damage, e.pointsRewarded, e.prob, e.sprite) = (1, 1, 30, 10, 50, 0.7f, Blank("Zombie"))),
            Asset<EnemyData>("Brute", e => (e.size, e.speed, e.health, e.damage, e.pointsRewarded, e.prob, e.sprite) = (1.5f, 0.6f, 80, 25, 100, 0.3f, Blank("Brute")))
        };
        // The arguments are damage, fire rate and cost. For example, the Rifle does 8 damage at a
        // fire rate of 0.1, costs 100 and is the only automatic weapon; the Pistol costs 0.
        weapons = new() { Weapon("Pistol", 10, 0.3f, 0), Weapon("Rifle", 8, 0.1f, 100, automatic: true), Weapon("Shotgun", 10, 0.6f, 150, multipleShots: true), Weapon("Bazooka", 30, 1, 250, explosive: true) };
        // Kept out of the weapons list and given only to the machine gun prefab below, as its
        // gun's data.
        turret = Weapon("Turret", 10, 0.5f, 0);
        // The order matters: Game takes machines[0] as the machine gun, machines[1] as the mine
        // and machines[2] as the beacon of slow. The range set here also sizes the trigger circle
        // that Game adds for the first and the last.
        machines = new()
        {
            Asset<BuildingMachineData>("Machine gun", m => (m.icon, m.damage, m.range, m.health, m.cost) = (Blank("Machine gun"), 0, 4, 100, 100)),
            Asset<BuildingMachineData>("Mine", m => (m.icon, m.damage, m.range, m.health, m.cost) = (Blank("Mine"), 50, 2, 10, 50)),
            Asset<BuildingMachineData>("Beacon of slow", m => (m.icon, m.damage, m.range, m.health, m.cost) = (Blank("Beacon of slow"), 0, 2, 60, 60))
        };
        // The Wall's tile is a blank Tile, and Game lays this same tile for the walls that start
        // on the map.
        structures = new() { Asset<BuildingStructureData>("Wall", s => (s.icon, s.tile, s.cost, s.dureability) = (Blank("Wall"), ScriptableObject.CreateInstance<Tile>(), 20, 50)) };
        // Makes one asset per listed type, each with prob 0.2 and named after its type. Its sprite
        // carries the same name, which Program's show prints.
        powerUps = new[] { PowerUpType.Life, PowerUpType.Ammo, PowerUpType.Coins }
            .Select(type => Asset<PowerUpData>(type.ToString(), p => (p.type, p.prob, p.sprite) = (type, 0.2f, Blank(type.ToString())))).ToList();
        floorTile = ScriptableObject.CreateInstance<Tile>();
        Physics2D.IgnoreLayerCollision(BulletsLayer, BulletsLayer);
        // Host.Start loads the first pair, so the Menu is scene 0 and Game is scene 1.
        Host.Start(("Menu", Menu), ("Game", Game));
    }

    /// <summary>
    /// Builds the title screen: a camera, a canvas and the Menu script, with three buttons wired to
    /// its methods. The options panel starts hidden, and its Back button only hides it again.
    /// </summary>
    private static void Menu()
    {
        Make("Main Camera", null, 0, 0, typeof(Camera)).tag = "MainCamera";
        var canvas = Make("Canvas", null, 0, 0, typeof(RectTransform), typeof(Canvas));
        var menu = Make("Menu", canvas, 0, 0, typeof(Menu)).GetComponent<Menu>();
        Button("Play", canvas, menu.Play);
        Button("Options", canvas, menu.Options);
        Button("Quit", canvas, menu.Quit);
        menu.optionsMenu = Panel("Options", canvas);
        Button("Back", menu.optionsMenu, () => menu.optionsMenu.SetActive(false));
    }

    /// <summary>
    /// Builds the Game scene: the prefabs first, then the UI, the map, the tower, the player, the
    /// spawners and the managers. Host wakes the objects only after this method returns, so every
    /// field wired below is set before any Awake runs.
    /// </summary>
    private static void Game()
    {
        // The camera stands at z 0, so that the mouse's world point lies on the game's plane.
        Make("Main Camera", null, 0, 0, typeof(Camera)).tag = "MainCamera";
        var virtualCamera = Make("Virtual Camera", null, 0, 0, typeof(CinemachineVirtualCamera)).GetComponent<CinemachineVirtualCamera>();

        var bullet = Make("Bullet", null, 0, 0, typeof(BulletController), typeof(Rigidbody2D), typeof(TrailRenderer));
        bullet.layer = BulletsLayer;
        Circle(bullet, 0.1f, false);
        bullet.GetComponent<BulletController>().rb = bullet.GetComponent<Rigidbody2D>();
        // Host.Prefab only flags the object. When Host.Clone copies a prefab, each copied
        // reference to a part of the prefab is pointed at the clone's own part.
        Host.Prefab(bullet);
        var enemy = Make("Enemy", null, 0, 0, typeof(EnemyController), typeof(EntityHealthController), typeof(NavMeshAgent), typeof(SpriteRenderer), typeof(Rigidbody2D));
        enemy.tag = "Enemy";
        Circle(enemy, 0.4f, false);
        var enemyController = enemy.GetComponent<EnemyController>();
        (enemyController.playerData, enemyController.towerData, enemyController.agent) = (playerData, towerData, enemy.GetComponent<NavMeshAgent>());
        Host.Prefab(enemy);
        var powerUp = Make("PowerUp", null, 0, 0, typeof(PowerUpController), typeof(SpriteRenderer), typeof(Rigidbody2D));
        powerUp.GetComponent<Rigidbody2D>().mass = 4;
        Circle(powerUp, 0.3f, false);
        Host.Prefab(powerUp);
        // Machine builds the prefab's body. The machine gun then gets a trigger circle as wide as
        // its range (4), a Gun child with a WeaponController, and a Muzzle 0.6 above the Gun.
        var machineGun = Machine(machines[0], typeof(MachineGunController));
        Circle(machineGun, machines[0].range, true);
        var gun = Make("Gun", machineGun, 0, 0, typeof(WeaponController));
        gun.GetComponent<WeaponController>().pointOfDirection = Make("Muzzle", gun, 0, 0.6f).transform;
        var machineGunController = machineGun.GetComponent<MachineGunController>();
        (machineGunController.machineData, machineGunController.gun, machineGunController.weaponController, machineGunController.data) = (machines[0], gun, gun.GetComponent<WeaponController>(), turret);
        Machine(machines[1], typeof(MineBomb)).GetComponent<MineBomb>().data = machines[1];
        Circle(Machine(machines[2], typeof(BeaconOfSlow)), machines[2].range, true);
        // The bar root with its Background and Fill, kept as the prefab in healthUI.healthbar. The
        // tower's bar and the player's bar below are built the same way but live in the UI.
        var healthBar = Host.Prefab(Bar("Health bar", null));
        // The ShopSlot is given its own Button, texts and Icon, so a copy made by Host.Clone
        // refers to the copy's parts.
        var slot = Make("Shop slot", null, 0, 0, typeof(RectTransform), typeof(ShopSlot), typeof(Button));
        var shopSlot = slot.GetComponent<ShopSlot>();
        (shopSlot.button, shopSlot.descriptionText, shopSlot.priceText) = (slot.GetComponent<Button>(), Text("Description", slot), Text("Price", slot));
        shopSlot.icon = Make("Icon", slot, 0, 0, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        Host.Prefab(slot);

        // GameUIController and ShopUI share the canvas object, which is how Program's show reaches
        // the shop through GetComponent.
        var canvas = Make("Canvas", null, 0, 0, typeof(RectTransform), typeof(Canvas), typeof(GameUIController), typeof(ShopUI));
        var ui = canvas.GetComponent<GameUIController>();
        // The tower's bar goes under the canvas, not under this holder. Program's list of shown
        // bars reads only the holder's direct children, so that list leaves the tower's bar out.
        var healthUI = Make("Health bars", canvas, 0, 0, typeof(RectTransform), typeof(HealthUIController)).GetComponent<HealthUIController>();
        (healthUI.healthbar, healthUI.playerData, healthUI.towerHealthBar) = (healthBar, playerData, Bar("Tower health", canvas));
        (ui.canvas, ui.playerData, ui.moneyTextUI, ui.waveTextUI) = (canvas.GetComponent<Canvas>(), playerData, Text("Money", canvas), Text("Wave", canvas));
        // A bare RectTransform whose x scale Program prints as the points bar.
        ui.pointsUI = Make("Points", canvas, 0, 0, typeof(RectTransform));
        // The ammo text and the player's bar sit under this object, so hiding it hides both.
        ui.playerAmmoHealthUI = Make("Player ammo and health", canvas, 0, 0, typeof(RectTransform));
        (ui.ammoTextUI, healthUI.playersHealthBar) = (Text("Ammo", ui.playerAmmoHealthUI), Bar("Player health", ui.playerAmmoHealthUI));
        ui.container = Make("Timer", canvas, 0, 0, typeof(RectTransform), typeof(Image));
        ui.timerText = Text("Timer text", ui.container);
        ui.timerText.gameObject.SetActive(false);
        // Panel adds a RectTransform and starts the object inactive. The ghost block also carries
        // an Image, whose sprite Program prints.
        ui.ghostBlock = Panel("Ghost block", canvas, typeof(Image));
        ui.shop = Panel("Shop", canvas);
        // Both shop containers are inactive panels under the shop panel. button_title is the label
        // of the Weapons button, which calls ChangeShops.
        var shopUI = canvas.GetComponent<ShopUI>();
        (shopUI.shoopingSlot, shopUI.container_buildings, shopUI.container_weapons) = (slot, Panel("Buildings", ui.shop), Panel("Weapons", ui.shop));
        shopUI.button_title = Button("Weapons", ui.shop, shopUI.ChangeShops).GetComponentsInChildren<TextMeshProUGUI>()[0];
        var menus = Make("In-game menus", canvas, 0, 0, typeof(InGameMenus)).GetComponent<InGameMenus>();
        (menus.data, menus.pauseMenu, menus.optionsMenu, menus.gameoverMenu) = (gameData, Panel("Pause menu", canvas), Panel("Options menu", canvas), Panel("Game over menu", canvas));
        // Restart and Quit appear on both the pause panel and the game-over panel, with the same
        // handlers.
        foreach (var (label, panel, click) in new (string, GameObject, UnityAction)[] { ("Resume", menus.pauseMenu, menus.Resume), ("Options", menus.pauseMenu, menus.Options),
            ("Restart", menus.pauseMenu, menus.Restart), ("Quit", menus.pauseMenu, menus.Quit), ("Back", menus.optionsMenu, menus.BackFromOptions),
            ("Restart", menus.gameoverMenu, menus.Restart), ("Quit", menus.gameoverMenu, menus.Quit) })
            Button(label, panel, click);
        var lose = Make("Lose condition", null, 0, 0, typeof(LoseCondition));
        lose.tag = "LoseCondition";
        (lose.GetComponent<LoseCondition>().data, lose.GetComponent<LoseCondition>().gameoverMenu) = (gameData, menus.gameoverMenu);

        var grid = Make("Grid", null, 0, 0, typeof(TilemapsController)).GetComponent<TilemapsController>();
        grid.floor = Make("Floor", grid.gameObject, 0, 0, typeof(Tilemap)).GetComponent<Tilemap>();
        grid.walls = Make("Walls", grid.gameObject, 0, 0, typeof(Tilemap), typeof(TilemapHealthController), typeof(TilemapCollider2D)).GetComponent<Tilemap>();
        grid.walls.GetComponent<TilemapHealthController>().healthUIController = healthUI;
        // The floor covers x from -12 to 11 and y from -8 to 7: 24 by 16 cells, 384 in all.
        for (int x = -12; x < 12; x++)
            for (int y = -8; y < 8; y++)
                grid.floor.SetTile(new Vector3Int(x, y, 0), floorTile);
        foreach (var (x, y) in new[] { (4, 4), (5, 4), (-5, -4), (-4, -4) })
            grid.walls.SetTile(new Vector3Int(x, y, 0), structures[0].tile);

        // The tower takes two circles: a solid body of radius 1 and a trigger of radius 3. Each
        // Circle call adds its own collider.
        var tower = Make("Tower", null, 0, 0, typeof(TowerController), typeof(TowerHealthController), typeof(SpriteRenderer));
        tower.tag = "Tower";
        (tower.GetComponent<TowerController>().data, tower.GetComponent<TowerHealthController>().healthUIController) = (towerData, healthUI);
        Circle(tower, 1, false);
        Circle(tower, 3, true);
        // The player starts at (0, -3), the same place as the spawn point made below.
        var player = Make("Player", null, 0, -3, typeof(PlayerController), typeof(PlayerHealthController), typeof(Animator), typeof(Rigidbody2D));
        player.tag = "Player";
        Circle(player, 0.4f, false);
        player.GetComponent<PlayerHealthController>().healthUIController = healthUI;
        var playerController = player.GetComponent<PlayerController>();
        playerController.shoulder = Make("Shoulder", player, 0, 0).transform;
        playerController.arms = Make("Arms", playerController.shoulder.gameObject, 0, 0, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The weapon sits 0.4 along the shoulder's x and its muzzle 0.4 further on, 0.8 from the
        // shoulder, so turning the shoulder swings both.
        var weapon = Make("Weapon", playerController.shoulder.gameObject, 0.4f, 0, typeof(WeaponController)).GetComponent<WeaponController>();
        (weapon.bulletTrailInstance, weapon.pointOfDirection) = (bullet, Make("Muzzle", weapon.gameObject, 0.4f, 0).transform);
        (playerController.data, playerController.animator, playerController.weaponController) = (playerData, player.GetComponent<Animator>(), weapon);

        var spawners = Make("Enemy spawners", null, 0, 0, typeof(EnemiesSpawnersController)).GetComponent<EnemiesSpawnersController>();
        // Places three spawners inside the floor, near its left, right and top edges, each with
        // spawnRate 3.
        foreach (var (x, y) in new[] { (-11, 0), (11, 0), (0, 7) })
            Make("Spawner", spawners.gameObject, x, y, typeof(EnemiesSpawner)).GetComponent<EnemiesSpawner>().spawnRate = 3;
        (spawners.enemyList, spawners.enemyInstance, spawners.healthUIController, spawners.enemies) = (enemies, enemy, healthUI, Make("Enemies", null, 0, 0).transform);
        var powerUpManager = Make("Power-ups", null, 0, 0, typeof(PowerUpManager)).GetComponent<PowerUpManager>();
        (powerUpManager.instance, powerUpManager.data) = (powerUp, powerUps);
        Make("Bullets", null, 0, 0, typeof(BulletsManager)).GetComponent<BulletsManager>().bulletTrailInstance = bullet;

        // The two phase controllers and GameManager share one object. GameManager is given both
        // controllers, and Program's show reaches the player and the tower through its
        // defenseFaseController.
        var manager = Make("Game manager", null, 0, 0, typeof(BuildingFaseController), typeof(DefenseFaseController), typeof(GameManager));
        var building = manager.GetComponent<BuildingFaseController>();
        (building.playerController, building.playerData, building.tilemapController, building.virtualCamera, building.machines, building.structures) =
            (playerController, playerData, grid, virtualCamera, machines, structures);
        var defense = manager.GetComponent<DefenseFaseController>();
        (defense.enemySpawnersController, defense.powerUpManager, defense.player, defense.tower) = (spawners, powerUpManager, player, tower);
        defense.spawnPoint = Make("Spawn point", null, 0, -3).transform;
        var game = manager.GetComponent<GameManager>();
        (game.gameData, game.playerData, game.buildingFaseController, game.defenseFaseController, game.virtualCamera, game.gameUIController, game.weapons) =
            (gameData, playerData, building, defense, virtualCamera, ui, weapons);
    }

    /// <summary>
    /// Creates the asset, names it, then lets the caller set its fields before returning it.
    /// </summary>
    private static T Asset<T>(string name, Action<T> set) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        set(asset);
        return asset;
    }

    /// <summary>
    /// The icon and the arms sprite are two separate blank sprites, both named after the weapon.
    /// </summary>
    private static WeaponData Weapon(string name, float damage, float fireRate, int cost, bool automatic = false, bool multipleShots = false, bool explosive = false) =>
        Asset<WeaponData>(name, w => (w.name, w.damage, w.fire_rate, w.cost, w.automatic, w.multipleShots, w.explosive, w.icon, w.armsSprite) =
            (name, damage, fireRate, cost, automatic, multipleShots, explosive, Blank(name), Blank(name)));

    private static Sprite Blank(string name) => new() { name = name };

    private static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
    {
        var made = new GameObject(name, components);
        // worldPositionStays is false, so the position set next is local to the parent; a null
        // parent leaves the object at the root.
        made.transform.SetParent(parent?.transform, false);
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    private static GameObject Machine(BuildingMachineData data, Type script)
    {
        // Builds a machine prefab with health, a sprite and a solid circle of radius 0.4, and
        // stores it in the data's instance field.
        var machine = Make(data.name, null, 0, 0, typeof(MachineHealthController), typeof(SpriteRenderer), script);
        machine.GetComponent<MachineHealthController>().data = data;
        Circle(machine, 0.4f, false);
        Host.Prefab(machine);
        data.instance = machine;
        return machine;
    }

    private static void Circle(GameObject owner, float radius, bool trigger)
    {
        var circle = owner.AddComponent<CircleCollider2D>();
        (circle.radius, circle.isTrigger) = (radius, trigger);
    }

    private static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Make(name, parent, 0, 0, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
    }

    private static GameObject Button(string label, GameObject parent, UnityAction click)
    {
        var button = Make(label, parent, 0, 0, typeof(RectTransform), typeof(Button));
        // This label is the first text under the button, which is the text Program's button
        // command matches.
        Text("Label", button).text = label;
        button.GetComponent<Button>().onClick.AddListener(click);
        return button;
    }

    private static GameObject Panel(string name, GameObject parent, params Type[] components)
    {
        var panel = Make(name, parent, 0, 0, components.Append(typeof(RectTransform)).ToArray());
        panel.SetActive(false);
        return panel;
    }

    // A health bar: a root with a background and the fill that the scripts scale.
    private static GameObject Bar(string name, GameObject parent)
    {
        // The order of the children matters: Program's Fill takes the third RectTransform,
        // counting this root first, then Background, then Fill.
        var bar = Make(name, parent, 0, 0, typeof(RectTransform));
        Make("Background", bar, 0, 0, typeof(RectTransform));
        Make("Fill", bar, 0, 0, typeof(RectTransform));
        return bar;
    }
}
