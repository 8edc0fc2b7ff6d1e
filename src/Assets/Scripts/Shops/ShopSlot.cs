/*
 * Holds a shop slot's UI parts, which ShopUI fills in after instantiating the slot prefab.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopSlot : MonoBehaviour
{
    public TextMeshProUGUI priceText;

    public Image icon;

    public Button button;
    
    public TextMeshProUGUI descriptionText;

}
