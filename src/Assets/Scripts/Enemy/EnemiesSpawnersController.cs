/*
 * Pools enemy objects and drives the child spawners, keeping `GameData.enemyCount` within
 * `maxEnemyCount`. `Inicialize` must run first: it builds the pool and hands `OnSpawn` to every
 * child spawner. Each spawn takes an enemy from the pool, which picks its type. Death returns the
 * enemy to the pool through `OnDestroyed` and reports its data to the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Pool;
using Random = UnityEngine.Random;

public class EnemiesSpawnersController : MonoBehaviour
{
    public List<EnemyData> enemyList;
    public GameObject enemyInstance;
    public ObjectPool<GameObject> enemyPool;
    public HealthUIController healthUIController;
    public Transform enemies;

    private GameData data;
    private Action<GameObject, EnemyData> OnEnemyDestroyed;

    public void Inicialize(GameData data, Action<GameObject, EnemyData> OnEnemyDestroyed)
    {
        this.data = data;
        this.OnEnemyDestroyed = OnEnemyDestroyed;
        // Pool settings: collection checking is off, the default capacity is `maxEnemyCount` and
        // the maximum size is 10000. New enemies are parented under `enemies` and wired to report
        // their death to `OnDestroyed`.
        enemyPool = new ObjectPool<GameObject>(() =>
        {
            GameObject enemy = Instantiate(enemyInstance);
            enemy.transform.SetParent(enemies.transform, false);
            EntityHealthController health = enemy.GetComponent<EntityHealthController>();
            health.SetOnDestroyed(OnDestroyed);
            health.InicializeEntityHealthController(healthUIController);
            return enemy;
        }, enemy =>
        {
            enemy.SetActive(true);
            // This is a weighted pick in list order. A type qualifies only if `prob * points >
            // 10`; if none qualifies, the first entry is used. Example: probs [0.6, 0.4] and r =
            // 0.5. With points 100, the first entry wins because 0.5 < 0.6 and 60 > 10. With
            // points 0, no entry qualifies, so `enemyList[0]` is used.
            float r = Random.value;
            EnemyData selected = enemyList[0];
            float sum = 0; 
            foreach(EnemyData enemyData in enemyList)
            {
                if(r < enemyData.prob + sum && enemyData.prob * this.data.points > 10)
                {
                    selected = enemyData;
                    break;
                }
                sum += enemyData.prob;
            }
            enemy.GetComponent<EnemyController>().Initialize(selected);
        }, enemy =>
        {
            enemy.SetActive(false);
        }, enemy =>
        {
        }, false, data.maxEnemyCount, 10000);

        foreach (var spawner in GetComponentsInChildren<EnemiesSpawner>())
        {
            spawner.InicializeEnemySpawner(OnSpawn);
        }
    }

    public void StartSpawning()
    {
        foreach(EnemiesSpawner spawner in GetComponentsInChildren<EnemiesSpawner>())
        {
            spawner.StartEnemySpawner();
        }
    }

    public void StopSpawning()
    {
        foreach (EnemiesSpawner spawner in GetComponentsInChildren<EnemiesSpawner>())
        {
            spawner.StopEnemySpawner();
        }
    }

    /// <summary>
    /// A spawn is skipped once the count reaches the cap. The count rises before the pooled enemy
    /// is placed and set moving.
    /// </summary>
    public void OnSpawn(Vector2 position)
    {
        if(data.enemyCount < data.maxEnemyCount)
        {
            data.enemyCount++;
            enemyPool.Get().GetComponent<EnemyController>().StartMoving(position);
        }
    }

    public void OnDestroyed(GameObject enemy)
    {
        // The enemy's data is read after release. Release only deactivates the object, so its
        // components stay readable.
        enemyPool.Release(enemy);
        OnEnemyDestroyed.Invoke(enemy, enemy.GetComponent<EnemyController>().GetData());
    }


    /// <summary>
    /// Returns every active enemy to the pool without calling `OnEnemyDestroyed`, so no points are
    /// awarded. Then it zeroes the live count.
    /// </summary>
    public void KillAll()
    {
        foreach (EnemyController enemy in enemies.GetComponentsInChildren<EnemyController>())
        {
            if (enemy.gameObject.activeSelf)
            {
                enemyPool.Release(enemy.gameObject);
            }
        }
        data.enemyCount = 0;
    }
}
