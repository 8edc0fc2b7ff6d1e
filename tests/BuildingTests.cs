/*
 * Drives the building phase through the same typed commands a player would use: the shop and its
 * two tabs, buying weapons, placing buildings on the tilemap, camera zoom and pan, and starting
 * the next wave. It also checks how the machine gun, mine, beacon and wall act once enemies come.
 * Each test first calls ToBuildingPhase, so it starts with the 200 money that wave one leaves and
 * an empty board.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildingTests : Playing
{
    /// <summary>
    /// One string per shop slot, in the order the slots appear, made of the description and the
    /// price joined by a space, e.g. "Wall 20".
    /// </summary>
    private static string[] Slots => UI.shop.GetComponentsInChildren<ShopSlot>().Select(s => s.descriptionText.text + " " + s.priceText.text).ToArray();

    /// <summary>
    /// Cells are whole numbers, so a click at world point (2.5, -2.5) is checked as cell (2, -3).
    /// </summary>
    private static bool Wall(int x, int y) => One<TilemapsController>().walls.HasTile(new Vector3Int(x, y, 0));

    [Fact]
    public void TheShopSellsWeaponsAndShowsTheChosenBuilding()
    {
        ToBuildingPhase();
        Do("key E");
        // The shop opens on the buildings tab.
        Assert.Equal(new[] { "Machine gun 100", "Mine 50", "Beacon of slow 60", "Wall 20" }, Slots);
        Do("button Weapons");
        // After switching tabs, the toggle button names the tab it leads back to, and the second
        // weapon slot is the Rifle at 100.
        Assert.Equal(("Buildings", "Rifle 100"), (UI.GetComponent<ShopUI>().button_title.text, Slots[1]));
        Do("button Rifle");
        Assert.False(UI.shop.activeSelf);
        // The 200 starting money less the Rifle's 100 leaves "100".
        Assert.Equal(("100", true), (UI.moneyTextUI.text, PlayerController.HasWeapon(Game.weapons[1])));
        Do("key E", "key E");
        Assert.False(UI.shop.activeSelf);
        // Choosing a building closes the shop, and the short wait gives the ghost block one frame
        // to follow the mouse to world point (3, 3), which is compared in screen space.
        Do("key E", "button Buildings", "button Wall", "mouse 3 3", "wait 0.02");
        Assert.False(UI.shop.activeSelf);
        Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(3, 3)), UI.ghostBlock.transform.position);
    }

    [Fact]
    public void AWeaponOwnedOrTooDearIsNotBought()
    {
        ToBuildingPhase();
        // The Bazooka costs more than the 200 on hand, so the money does not change.
        Do("key E", "button Weapons", "button Bazooka");
        Assert.Equal(200, Player.money);
        // The shop reopens on the weapons tab it was left on. The first Rifle costs 100, and the
        // second is refused because the Rifle is already owned.
        Do("key E", "button Rifle", "key E", "button Rifle");
        Assert.Equal(100, Player.money);
    }

    [Fact]
    public void AClickPlacesTheChosenBuildingOnAFreeFloorCell()
    {
        ToBuildingPhase();
        Do("key E", "button Wall", "mouse 2.5 -2.5", "click");
        Assert.True(Wall(2, -3));
        // 200 less the Wall's 20.
        Assert.Equal("180", UI.moneyTextUI.text);
        Do("key E", "button Machine gun", "mouse 2.3 -1.2", "click");
        var machine = Host.Live<MachineHealthController>().Single();
        // The click at (2.3, -1.2) snaps to the centre of cell (2, -2), and 180 less 100 leaves
        // 80.
        Near(new(2.5f, -1.5f), machine.transform.position);
        Assert.Equal("80", UI.moneyTextUI.text);
        machine.TakeDamage(Vector2.zero, 10);
        // 10 damage leaves a 0.9 bar, so the machine gun has 100 health.
        Assert.Equal(new[] { 0.9f }, Bars);
        // A right click drops the chosen building and hides the ghost.
        Do("rclick");
        Assert.False(UI.ghostBlock.activeSelf);
    }

    [Fact]
    public void NothingIsPlacedOnAWallOffTheFloorOnATakenCellOrWithoutTheMoney()
    {
        ToBuildingPhase();
        // Of the four clicks, only the one at (2.5, 2.5) places a mine, and (2.2, 2.7) falls in
        // that same, now taken, cell; 200 less one 50 gives 150.
        Do("key E", "button Mine", "mouse 4.5 4.5", "click", "mouse 20 20", "click", "mouse 2.5 2.5", "click", "mouse 2.2 2.7", "click");
        Assert.Equal(150, Player.money);
        Assert.Single(Host.Live<MineBomb>());
        // 40 is below the Mine's price of 50.
        Player.money = 40;
        Do("mouse 3.5 2.5", "click");
        Assert.Single(Host.Live<MineBomb>());
        Do("key E", "button Wall", "mouse 2.5 2.5", "click");
        // The cell under the mine is taken, so no wall is built there.
        Assert.False(Wall(2, 2));
    }

    [Fact]
    public void TheWheelZoomsTheDragPansAndTheRightButtonResets()
    {
        ToBuildingPhase();
        Do("scroll 1");
        Assert.Equal(10, Camera.main.orthographicSize, 3);
        // Dragging the mouse 3 right and 1 up moves the camera the opposite way, to (-3, -1).
        Do("mouse 0 0", "press", "mouse 3 1", "wait 0.1", "release");
        Near(new(-3, -1), Camera.main.transform.position);
        Do("rclick");
        Near(Vector2.zero, Camera.main.transform.position);
    }

    [Fact]
    public void TheZoomStaysBetweenTwoAndFourteen()
    {
        ToBuildingPhase();
        // Six zoom-ins stop at the lower bound of 2, and seven zoom-outs stop at the upper bound
        // of 14.
        Do("scroll 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1", "scroll 1");
        Assert.Equal(2, Camera.main.orthographicSize);
        Do(Enumerable.Repeat("scroll -1", 7).ToArray());
        Assert.Equal(14, Camera.main.orthographicSize);
    }

    [Fact]
    public void SpaceOpensTheNextWave()
    {
        ToBuildingPhase();
        Do("key Space");
        // The wave counter goes to 2 and the player shows again; 1.1 s later the first three
        // enemies are out.
        Assert.Equal((false, "2", true), (Data.buildingFase, UI.waveTextUI.text, PlayerController.gameObject.activeSelf));
        Do("wait 1.1");
        Assert.Equal(3, Enemies.Length);
    }

    [Fact]
    public void TheMachineGunTurnsToAnEnemyInRangeAndFires()
    {
        ToBuildingPhase();
        Do("key E", "button Machine gun", "mouse -6.5 1.5", "click", "key Space", "wait 2.5");
        var gun = One<MachineGunController>().gun.transform;
        var enemy = Enemies.First(e => e.transform.position.x < -5).transform;
        // The gun's local up axis is its barrel, and it must point within 10 degrees of the enemy
        // on the left.
        Assert.InRange(Vector3.Angle(gun.TransformPoint(Vector3.up) - gun.position, enemy.position - gun.position), 0, 10);
        Assert.Contains(Bars, fill => fill < 1);
    }

    // Beside the tower the gun changes target at each kill; with one repeating fire it has taken 400 of the
    // wave's 450 points after 20 s, where fires that pile up take them all by 19.5 s.
    [Fact]
    public void TheMachineGunKeepsOneFireRateWhenItChangesTarget()
    {
        ToBuildingPhase();
        Do("key E", "button Machine gun", "mouse -2.5 2.5", "click", "key Space", "wait 20");
        // 400 is eight kills of 50 points each.
        Assert.Equal(400, Data.points);
    }

    [Fact]
    public void AMineExplodesWhenDestroyedHurtingTheEnemiesNearIt()
    {
        ToBuildingPhase();
        // The mine sits in the left enemy's path. Its own explosion kills that enemy, so the wave
        // has 50 points.
        Do("key E", "button Mine", "mouse -7.5 0.5", "click", "key Space", "wait 4.5");
        Assert.Empty(Host.Live<MineBomb>());
        Assert.Equal(50, Data.points);
    }

    [Fact]
    public void TheBeaconSlowsAnEnemyToATenthForFourSeconds()
    {
        ToBuildingPhase();
        Do("key E", "button Beacon of slow", "mouse -6.5 -1.5", "click", "key Space", "wait 4.5");
        var enemy = Enemies.First(e => e.transform.position.x < -5);
        // A slowed enemy moves at 0.1 and is tinted pure blue.
        Assert.Equal((0.1f, new Color(0, 0, 1)), (enemy.agent.speed, enemy.GetComponent<SpriteRenderer>().color));
        Do("wait 4");
        // Four seconds later the speed and colour are back to normal.
        Assert.Equal((1f, Color.white), (enemy.agent.speed, enemy.GetComponent<SpriteRenderer>().color));
    }

    [Fact]
    public void AnEnemyWearsDownAWallUntilItGoes()
    {
        ToBuildingPhase();
        Do("key E", "button Wall", "mouse -8.5 0.5", "click", "key Space", "wait 4");
        // The wall's own health bar shows wear after 4 s, and by 9 s its tile is gone.
        Assert.Contains(Bars, fill => fill < 1);
        Do("wait 5");
        Assert.False(Wall(-9, 0));
    }
}
