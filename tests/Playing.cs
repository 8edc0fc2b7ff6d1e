using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as play/ does: its scenes and typed commands, frames in game time, Random seeded.
public abstract class Playing
{
    protected Playing()
    {
        Scenes.Start();
        // Seeded after the scenes start, so spawns and drops come out the same in every test.
        UnityEngine.Random.InitState(1);
    }

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Commands.Run(command);
    }

    protected static T One<T>() => Host.Live<T>().First();

    protected static EnemyController[] Enemies => Host.Live<EnemyController>().ToArray();

    protected static GameManager Game => One<GameManager>();

    protected static GameData Data => Game.gameData;

    protected static PlayerData Player => Game.playerData;

    protected static PlayerController PlayerController => Game.defenseFaseController.player.GetComponent<PlayerController>();

    protected static GameUIController UI => Game.gameUIController;

    /// <summary>
    /// Index 0 is the bar itself. The fill is taken as the third RectTransform in hierarchy order,
    /// so reordering the bar's children changes what this reads.
    /// </summary>
    protected static float Fill(GameObject bar) => bar.GetComponentsInChildren<RectTransform>()[2].localScale.x;

    // The health bars that HealthUIController shows over enemies and buildings.
    protected static float[] Bars => One<HealthUIController>().transform.GetComponentsInChildren<RectTransform>()
        .Where(t => t.parent == One<HealthUIController>().transform).Select(t => MathF.Round(Fill(t.gameObject), 2)).ToArray();

    /// <summary>
    /// Positions within 0.1 units count as equal.
    /// </summary>
    protected static void Near(Vector2 expected, Vector2 actual) => Assert.InRange(Vector2.Distance(expected, actual), 0, 0.1f);

    /// <summary>
    /// Invariant formatting keeps a dot as the decimal separator in every culture.
    /// </summary>
    protected static void Aim(Vector2 at) => Do(FormattableString.Invariant($"mouse {at.x} {at.y}"));

    protected static void Kill(EnemyController enemy) => enemy.GetComponent<EntityHealthController>().TakeDamage(enemy.transform.position, 1000);

    // The first wave is won with one kill, and its ten seconds to pick up pass.
    protected static void ToBuildingPhase()
    {
        // 1.1 s lets the first enemy spawn.
        Do("button Play", "wait 1.1");
        // The first wave ends at 288 points (240 × 1.2), so the kill's 50 end it.
        Data.points = 287;
        Kill(Enemies[0]);
        // The ten seconds to pick up resources, plus a margin.
        Do("wait 10.1");
    }
}
