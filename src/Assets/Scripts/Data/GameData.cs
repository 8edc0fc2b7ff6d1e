/*
 * Holds the run state shared by the phase controllers: wave, enemy cap and count, points, and
 * which phase is active.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "GameData", menuName = "Create game data", order = 0)]
public class GameData : ScriptableObject
{   
    public int maxEnemyCount;
    public int basePoints;
    public float pointsPerLevelMultiplier;
    public int enemyCount;
    public int points;
    public bool buildingFase;
    public int wave;
    public bool faseEnded;

    private void OnEnable()
    {
        Reset();
    }

    private void OnDestroy()
    {
        Reset();
    }

    /// <summary>
    /// Restores the starting values. Restart and Lose call it because values changed at runtime
    /// stay on the asset after a scene reload.
    /// </summary>
    public void Reset()
    {
        wave = 0;
        maxEnemyCount = 20;
        basePoints = 200;
        pointsPerLevelMultiplier = 1.2f;
        enemyCount = 0;
        points = 0;
        buildingFase = false;
        faseEnded = false;
    }
}
