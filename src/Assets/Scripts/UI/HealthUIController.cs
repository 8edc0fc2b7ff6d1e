using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns screen-space health bars, one per registered enemy or building. They sit under this
/// transform and are moved each frame to follow their owners.
/// </summary>
public class HealthUIController : MonoBehaviour
{

    private Dictionary<GameObject, GameObject> enemies = new Dictionary<GameObject, GameObject>();
    private Dictionary<GameBuilding, GameObject> buildings = new Dictionary<GameBuilding, GameObject>();

    public GameObject healthbar;

    public PlayerData playerData;
    public GameObject playersHealthBar;
    public GameObject towerHealthBar;


    /// <summary>
    /// Shifts the bar half a unit right and one unit up from the building's tilemap position.
    /// </summary>
    private readonly Vector2 TILE_OFFSET = new Vector2(0.5f, 1f);
    private readonly Vector3 OFFSET = new Vector3(0f, 1f);

    /// <summary>
    /// Create a healthbar for a new structure created
    /// </summary>
    /// <param name="o"></param>
    public void InicializeBuilding(GameBuilding o)
    {
        GameObject hp = Instantiate(healthbar);
        // Bars start hidden and only show for three seconds after a hit.
        hp.SetActive(false);
        hp.transform.SetParent(transform, false);
        // Dictionary.Add throws if the same building is registered twice.
        buildings.Add(o, hp);
    }
    /// <summary>
    /// Create a healthbar for a new enemy in the game
    /// </summary>
    /// <param name="o"></param>
    public void InicializeEnemy(GameObject o)
    {
        GameObject hp = Instantiate(healthbar);
        hp.SetActive(false);
        hp.transform.SetParent(transform, false);
        enemies.Add(o, hp);
    }


    public void UpdatePlayerHealth(float healthPercentage)
    {
        // Index 2 depends on the bar prefab's hierarchy, and GetComponentsInChildren includes the
        // root. Scaling x sets the fill, so 0.25 gives a quarter-width bar.
        playersHealthBar.GetComponentsInChildren<RectTransform>()[2].localScale = new Vector3(healthPercentage, 1, 1);
    }
    public void UpdateTowerHealth(float healthPercentage)
    {
        towerHealthBar.GetComponentsInChildren<RectTransform>()[2].localScale = new Vector3(healthPercentage, 1, 1);
    }

    /// <summary>
    /// Update all enemies healtbar position in the game
    /// </summary>
    private void Update()
    {

        /// Update enemies position
        foreach(var enemy in enemies.Keys)
        {
            var healthbar = enemies[enemy];
            // Destroyed enemies compare equal to null in Unity, so their bars are left where they
            // are.
            if (enemy != null)
            {
                healthbar.GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(enemy.transform.position + OFFSET);
            }
        }

        /// Update structures positions
        foreach(var building in buildings.Keys)
        {
            var healthbar = buildings[building];
            if (building != null)
            {
                healthbar.GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(building.GetTilemapPosition() + TILE_OFFSET);
            }
        }
    }

    /// <summary>
    /// Called when you hit an enemy -> Update enemies healthbar
    /// </summary>
    /// <param name="o"></param>
    /// <param name="healthPercentage"></param>
    public void HitEnemy(GameObject o, float healthPercentage)
    {
        // Throws KeyNotFoundException if the enemy was never registered through InicializeEnemy.
        var healthbar = enemies[o];
        if(healthbar != null)
        {

            var coroutine = o.GetComponent<EnemyController>().coroutine;

            // Stopping the previous timer stops an older three-second countdown from hiding the
            // bar shown for this hit.
            if(coroutine!= null)
            {
                StopCoroutine(coroutine);
            }
 
            // At zero health the bar is hidden, but the enemy's dictionary entry is kept.
            if (healthPercentage <= 0f)
            {
                if (healthbar != null)
                {
                    healthbar.SetActive(false);
                }
            }
            else
            {
               coroutine = ShowHealthBar(healthbar);
               o.GetComponent<EnemyController>().coroutine = coroutine;
               healthbar.GetComponentsInChildren<RectTransform>()[2].localScale = new Vector3(healthPercentage,1, 1);
               StartCoroutine(coroutine);
            }
        }
    }

    /// <summary>
    /// Called when you hit a building -> Update structures healthbar
    /// </summary>
    /// <param name="o"></param>
    public void HitStructure(GameBuilding o)
    {
        var healthbar = buildings[o];

        if (o.coroutine != null)
        {
            StopCoroutine(o.coroutine);
        }

        if (o.GetHealthPercentage() <= 0f)
        {
            // A destroyed building loses its entry, and its bar is destroyed with it.
            if(buildings.Remove(o))
            {
                Destroy(healthbar);
            }
        }
        else
        {
            o.coroutine = ShowHealthBar(healthbar);
            healthbar.GetComponentsInChildren<RectTransform>()[2].localScale = new Vector3(o.GetHealthPercentage(), 1, 1);
            StartCoroutine(o.coroutine);
        }
    }

    /// <summary>
    /// Make a healbar active and cancel it in x seconds
    /// </summary>
    /// <param name="healthBar"></param>
    /// <returns></returns>
    private IEnumerator ShowHealthBar(GameObject healthBar)
    {
        healthBar.SetActive(true);
        yield return new WaitForSeconds(3f);
        // The bar may have been destroyed during the wait.
        if(healthBar != null)
        {
            healthBar.SetActive(false);
        }
    }

}
