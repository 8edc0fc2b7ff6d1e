/*
 * Fires a spawn callback at this object's position on a repeating timer.
 */
using System;
using UnityEngine;


public class EnemiesSpawner : MonoBehaviour
{
    public int spawnRate;
    private Action<Vector2> OnSpawn;

    public void InicializeEnemySpawner(Action<Vector2> OnSpawn)
    {
        this.OnSpawn = OnSpawn;
    }

    public void StopEnemySpawner()
    {
        CancelInvoke("Spawn");
    }

    /// <summary>
    /// The first spawn comes after 1 second, then one every `spawnRate` seconds.
    /// `InicializeEnemySpawner` must be called before this.
    /// </summary>
    public void StartEnemySpawner()
    {
        InvokeRepeating("Spawn", 1, spawnRate);
    }

    public void Spawn()
    {
        OnSpawn.Invoke(transform.position);
    }
}
