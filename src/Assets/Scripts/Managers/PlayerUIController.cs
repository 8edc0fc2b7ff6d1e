/*
 * Scales the health bar's fill by taking the third RectTransform in its hierarchy, the bar itself
 * included.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUIController : MonoBehaviour
{
    private PlayerData data;
    public GameObject healthBar;

    public void TakeDamage(float percentage)
    {
        healthBar.GetComponentsInChildren<RectTransform>()[2].localScale=new Vector3(percentage,1,1);
    }

}
