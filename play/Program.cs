// The start: it loads the Menu and plays the game from typed commands, one a line, as the player's hands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Start();
Console.WriteLine("Commands: wait S, key K, hold K S, mouse X Y, click, press, release, rclick, scroll N, button LABEL, show.");
Commands.Show();
// The condition is checked before each read, so the loop stops once Host.quitting is set or once
// ReadLine gives null at the end of input.
for (string line; !Host.quitting && (line = Console.ReadLine()) != null;)
    Commands.Run(line);

/// <summary>
/// Turns one typed line into input for Host, running frames so that the scripts see it, and prints
/// what the screen shows.
/// </summary>
public static class Commands
{
    // An enemy's health is the script's own; the screen shows it only in the bar over a hit enemy.
    private static readonly FieldInfo health = typeof(EntityHealthController).GetField("health", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Maps each command word to the number of words its line must have, the word included: "hold K
    /// S" needs 3 and "key K" needs 2, so key always taps and hold always takes a time. A word
    /// missing here gets 0, which no nonempty line matches. "button" is left out because its label
    /// may have any number of words.
    /// </summary>
    private static readonly Dictionary<string, int> words = new()
    {
        ["wait"] = 2, ["key"] = 2, ["hold"] = 3, ["mouse"] = 3, ["click"] = 1, ["press"] = 1, ["release"] = 1, ["rclick"] = 1, ["scroll"] = 2, ["show"] = 1
    };

    public static void Run(string line)
    {
        var command = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (command.Length == 0)
            return;
        if (command[0] == "button" && command.Length > 1)
            Button(string.Join(' ', command.Skip(1)));
        else if (words.GetValueOrDefault(command[0]) == command.Length && Parses(command))
            Do(command);
        else
            Console.WriteLine("not a command: " + line.Trim());
    }

    /// <summary>
    /// Run calls this only after the word count has matched. A key must be spelled exactly as a
    /// KeyCode name, case included, which also keeps out the numeric strings that Enum.Parse in Do
    /// would accept. A command with no arguments passes, because All over nothing is true.
    /// </summary>
    private static bool Parses(string[] command) => command[0] switch
    {
        "key" or "hold" => Enum.GetNames<KeyCode>().Contains(command[1]) && (command.Length == 2 || Number(command[2]) != null),
        _ => command.Skip(1).All(word => Number(word) != null)
    };

    private static float? Number(string word) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : null;

    private static void Do(string[] command)
    {
        switch (command[0])
        {
            case "wait":
                // Host.Run rounds the time to whole frames of Host.step (0.02 s): wait 1 runs 50
                // frames, and wait 0.01 runs none, because 0.5 rounds to even.
                Host.Run(Number(command[1]).Value);
                break;
            case "key":
            case "hold":
                // The key is held over the frames and released after them: key A holds it for one
                // frame, and hold A 0.5 holds it for 25. The press sets the key-down flag only if
                // the key wasn't already held.
                var key = Enum.Parse<KeyCode>(command[1]);
                Host.Key(key, true);
                Host.Run(command.Length == 3 ? Number(command[2]).Value : Host.step);
                Host.Key(key, false);
                break;
            case "mouse":
                // X and Y are world coordinates, turned through the main camera into the screen
                // point that Host stores. No frame runs here, so the scripts see the move in the
                // next command's frames.
                Host.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(Number(command[1]).Value, Number(command[2]).Value)));
                break;
            case "click":
            case "rclick":
                // Press and release each get a frame of their own, so a click takes two frames and
                // the scripts see the button go down and come up separately.
                Mouse(command[0] == "click" ? 0 : 1, true);
                Mouse(command[0] == "click" ? 0 : 1, false);
                break;
            case "press":
            case "release":
                Mouse(0, command[0] == "press");
                break;
            case "scroll":
                // The scroll is seen for this one frame only, because Host.Frame resets it at its
                // end.
                Host.Scroll(Number(command[1]).Value);
                Host.Frame();
                break;
            default:
                // Only show reaches this case, because every other word in words has a case of its
                // own.
                Show();
                break;
        }
    }

    private static void Mouse(int button, bool pressed)
    {
        Host.Mouse(button, pressed);
        Host.Frame();
    }

    // A click on the UI: the pointer is over it while the button's listeners run.
    private static void Button(string label)
    {
        // The label is matched, ignoring case, against the first text under each live button.
        // Where several buttons share a label, the first one Host.Live gives is clicked.
        var button = Host.Live<Button>().FirstOrDefault(b => Label(b).Equals(label, StringComparison.OrdinalIgnoreCase));
        if (button == null)
        {
            Console.WriteLine("no button on the screen: " + label);
            return;
        }
        // The listeners run with the pointer marked over the UI and the left button down. The
        // pointer stays over the UI through both the press frame and the release frame, and is
        // cleared only after them.
        Host.PointerOverUI(true);
        Host.Mouse(0, true);
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        Host.Frame();
        Mouse(0, false);
        Host.PointerOverUI(false);
    }

    private static string Label(Component button) => button.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault()?.text ?? "";

    /// <summary>
    /// Index 2 skips the bar's own RectTransform and its Background, as Scenes.Bar lays them out,
    /// and leaves the Fill whose x scale the scripts set.
    /// </summary>
    private static float Fill(GameObject bar) => bar.GetComponentsInChildren<RectTransform>()[2].localScale.x;

    private static string At(Vector3 p) => FormattableString.Invariant($"({p.x:0.0}, {p.y:0.0})");

    private static string Screen(Transform ui) => At(Camera.main.ScreenToWorldPoint(ui.position));

    public static void Show()
    {
        // With no GameUIController live, the scene is the Menu, so only its buttons and options
        // panel are printed.
        var ui = Host.Live<GameUIController>().FirstOrDefault();
        var open = Host.Live<Button>().Where(b => b.GetComponent<ShopSlot>() == null).Select(Label);
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}; buttons: {string.Join(", ", open)}");
        var menu = Host.Live<Menu>().FirstOrDefault();
        if (menu != null)
            Console.WriteLine("panels: " + (menu.optionsMenu.activeSelf ? "options" : "none"));
        if (ui == null)
            return;
        var game = Host.Live<GameManager>().First();
        var menus = Host.Live<InGameMenus>().First();
        var healthUI = Host.Live<HealthUIController>().First();
        var player = game.defenseFaseController.player;
        var tower = game.defenseFaseController.tower;
        var shop = ui.GetComponent<ShopUI>();
        Console.WriteLine(FormattableString.Invariant($"{(game.gameData.buildingFase ? "building" : "defence")} phase, wave {ui.waveTextUI.text}, money {ui.moneyTextUI.text}, ammo {ui.ammoTextUI.text}, points bar {ui.pointsUI.transform.localScale.x:0.00}"));
        Console.WriteLine(FormattableString.Invariant($"player bar {Fill(healthUI.playersHealthBar):0.00}, tower bar {Fill(healthUI.towerHealthBar):0.00}{(tower.GetComponent<SpriteRenderer>().color.a < 1 ? " (see-through)" : "")}"));
        // Scenes names each weapon's arms sprite after the weapon, so the sprite's name tells
        // which weapon is held.
        Console.WriteLine(player.activeSelf ? $"player at {At(player.transform.position)} with {player.GetComponent<PlayerController>().arms.sprite.name}" : "player hidden");
        if (ui.playerAmmoHealthUI.activeSelf)
            Console.WriteLine("ammo and health display at " + Screen(ui.playerAmmoHealthUI.transform));
        if (ui.timerText.gameObject.activeSelf)
            Console.WriteLine("timer: " + ui.timerText.text);
        var panels = new[] { (menus.pauseMenu, "pause menu"), (menus.optionsMenu, "options"), (menus.gameoverMenu, "game over") }.Where(p => p.Item1.activeSelf).Select(p => p.Item2);
        Console.WriteLine("panels: " + string.Join(", ", panels.DefaultIfEmpty("none")));
        if (ui.shop.activeSelf)
        {
            var slots = (shop.isBuildingsActive ? shop.container_buildings : shop.container_weapons).GetComponentsInChildren<ShopSlot>();
            Console.WriteLine($"shop, {(shop.isBuildingsActive ? "buildings" : "weapons")}: " + string.Join(", ", slots.Select(s => s.descriptionText.text + " " + s.priceText.text)));
        }
        if (ui.ghostBlock.activeSelf)
            Console.WriteLine($"ghost block {ui.ghostBlock.GetComponent<Image>().sprite.name} at {Screen(ui.ghostBlock.transform)}");
        // Health is read from the private field by reflection. A red channel of 0 in the sprite's
        // color is printed as slowed.
        Console.WriteLine("enemies: " + string.Join("; ", Host.Live<EnemyController>().Select(e =>
            $"{e.GetData().name} at {At(e.transform.position)}, health {health.GetValue(e.GetComponent<EntityHealthController>())}{(e.GetComponent<SpriteRenderer>().color.r == 0 ? " (slowed, blue)" : "")}")));
        // Only direct children of the bar holder are listed, so the Background and Fill inside
        // each bar are not counted as bars of their own.
        Console.WriteLine("bars shown: " + string.Join(", ", healthUI.transform.GetComponentsInChildren<Transform>().Where(t => t.parent == healthUI.transform)
            .Select(t => FormattableString.Invariant($"{Fill(t.gameObject):0.00} at {Screen(t)}"))));
        var walls = Host.Live<TilemapsController>().First().walls;
        Console.WriteLine("walls: " + string.Join(" ", walls.cellBounds.allPositionsWithin.Where(walls.HasTile).Select(c => $"({c.x}, {c.y})")));
        Console.WriteLine("machines: " + string.Join(", ", Host.Live<MachineHealthController>().Select(m => $"{m.data.name} at {At(m.transform.position)}")));
        Console.WriteLine("power-ups: " + string.Join(", ", Host.Live<PowerUpController>().Select(p => $"{p.GetComponent<SpriteRenderer>().sprite.name} at {At(p.transform.position)}")));
        Console.WriteLine(FormattableString.Invariant($"camera at {At(Camera.main.transform.position)}, size {Camera.main.orthographicSize:0.0}"));
    }
}
