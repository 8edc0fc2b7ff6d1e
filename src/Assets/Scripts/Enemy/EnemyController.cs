/*
 * Steers one pooled enemy with a `NavMeshAgent` toward whichever is closer, the player or the
 * tower. It faces the target and damages non-enemy objects it touches, at most once per second.
 * `Initialize` sets up the stats, and `StartMoving` then places the enemy and enables movement.
 * `Freeze` slows it for a while with a blue tint.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public PlayerData playerData;
    public TowerData towerData;
    private Vector2 currentFollowing;

    private EnemyData data;
    public IEnumerator coroutine;
    private float time;
    public NavMeshAgent agent;
    public bool canMove;

    /// <summary>
    /// Stopping coroutines cancels a freeze left over from the enemy's previous use. Speed and
    /// colour are reset here anyway.
    /// </summary>
    public void Initialize(EnemyData data)
    {
        StopAllCoroutines();
        canMove = false;
        transform.localScale = new Vector3(data.size, data.size, 0);
        this.data = data;
        agent.speed = data.speed;
        GetComponent<SpriteRenderer>().sprite = data.sprite;
        GetComponent<EntityHealthController>().SetHealth(data.health);
        ChangeColor(Color.white);
    }

    public void StartMoving(Vector2 position)
    {
        canMove = true;
        transform.position = position;
    }

    /// <summary>
    /// Turns off the agent's own rotation and up-axis handling, so only `HandleRotation` sets the
    /// transform's angle in the 2D plane.
    /// </summary>
    private void Awake()
    {
        agent.updateRotation = false;
        agent.updateUpAxis = false;
    }

    public void Update()
    {
        if (canMove)
        {
            HandleMovement();
            HandleRotation();
        }
    }

    public EnemyData GetData() => data;

    private void HandleMovement()
    {
        if (Vector2.Distance(transform.position, playerData.playerPosition) < Vector2.Distance(transform.position, towerData.position))
        {
            currentFollowing = playerData.playerPosition;
        }
        else
        {
            currentFollowing = towerData.position;
        }
        agent.SetDestination(currentFollowing);
        // `time` grows only while the enemy moves and serves as the attack cooldown in
        // `HitEntity`.
        time += Time.deltaTime;
    }

    private void HandleRotation()
    {

        // `Vector3.Angle` is unsigned (0 to 180). It is negated when the target lies to the right,
        // because positive z rotation turns counterclockwise. Example: a target straight right
        // gives 90, which becomes -90.
        float angle = Vector3.Angle(Vector3.up, (Vector3)currentFollowing - transform.position);
        if(currentFollowing.x > transform.position.x)
        {
            angle = -angle;
        }

        transform.localEulerAngles = new Vector3(0, 0, angle) ;

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        HitEntity(collision);
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        HitEntity(collision);
    }

    private void HitEntity(Collision2D collision)
    {
        // Both collision enter and stay call this method, so a held contact keeps dealing damage
        // whenever more than 1 second has passed. Damage is applied at the first contact point.
        if (!collision.gameObject.CompareTag("Enemy") && time > 1)
        {
            time = 0;
            var health = collision.gameObject.GetComponent<HealthController>();
            if (health != null)
            {
                health.TakeDamage(collision.contacts[0].point, data.damage);
            }
        }
    }

    public void Freeze(int loss)
    {
        StartCoroutine("FreezeCourotine");
    }

    /// <summary>
    /// Divides speed by 10 for 4 seconds of scaled time, then restores the saved speed and colour.
    /// </summary>
    IEnumerator FreezeCourotine()
    {
        float currentSpeed = agent.speed;
        agent.speed /= 10;
        ChangeColor(new(0, 0, 1));
        yield return new WaitForSeconds(4);

        agent.speed = currentSpeed;
        ChangeColor(Color.white);
    }

    public void ChangeColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }
}
