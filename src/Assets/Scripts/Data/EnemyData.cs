/*
 * Holds one enemy type's stats; the spawner controller uses `prob` for weighted selection and
 * `pointsRewarded` for score.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Enemy_", menuName = "Create enemy", order = 1)]
public class EnemyData : ScriptableObject
{
    public float size;
    public float speed;
    public float health;
    public float damage;
    public Sprite sprite;
    public int pointsRewarded;
    public float prob;
} 
