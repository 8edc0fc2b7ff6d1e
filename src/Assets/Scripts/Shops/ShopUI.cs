using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches between two shop panels. Only one container is active at a time, and the button names
/// the hidden one.
/// </summary>
public class ShopUI : MonoBehaviour
{
    public bool isBuildingsActive = true;

    public GameObject container_buildings; 
    public GameObject container_weapons;

    public TextMeshProUGUI button_title;

    public GameObject shoopingSlot;

    // Start is called before the first frame update
    void Start()
    {
        /// Choose the actual active shop
        container_buildings.SetActive(isBuildingsActive);
        container_weapons.SetActive(!isBuildingsActive);

        /// Salect actual button text
        if (isBuildingsActive)
        {
            // The button names the shop it switches to, not the shop being shown.
            button_title.text = "Weapons";
        }
        else
        {
            button_title.text = "Buildings";
        }
    }

    /// <summary>
    ///  Create a shopping slot in the buiildings shood
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="price"></param>
    /// <param name="descriptionText"></param>
    /// <param name="action"></param>
    public void AddBuildingShoppingSlot(Sprite icon, int price , String descriptionText, Action action)
    {
        // The prefab needs a ShopSlot component. Without one, the slot is still parented but its
        // texts, icon and click handler stay unset.
        GameObject o = Instantiate(shoopingSlot);
        ShopSlot info = o.GetComponent<ShopSlot>();

        //  Get and update UI components 
        if (info != null)
        {
            /// Set price
            info.priceText.text = "" + price;
            /// Set icon
            info.icon.sprite = icon;
            info.descriptionText.text = descriptionText;
            /// Add button on panel events
            info.button.onClick.AddListener(()=> { OnClick(action);});
        }

        /// Set shopping container as owner
        o.transform.SetParent(container_buildings.transform, false);
    }
    /// <summary>
    ///  Create a shopping slot in the weapons shood
    /// </summary>
    /// <param name="icon"></param>
    /// <param name="price"></param>
    /// <param name="descriptionText"></param>
    /// <param name="action"></param>
    public void AddWeaponsShoppingSlot(Sprite icon, int price, String descriptionText, Action action)
    {
        GameObject o = Instantiate(shoopingSlot);
        ShopSlot info = o.GetComponent<ShopSlot>();


        //  Get and update UI components 
        if (info != null)
        {
            /// Set price
            info.priceText.text = "" + price;
            /// Set icon
            info.icon.sprite = icon;
            info.descriptionText.text = descriptionText;
            /// Add button on panel events
            info.button.onClick.AddListener(() => { OnClick(action); });
        }
        /// Set shopping container as owner
        o.transform.SetParent(container_weapons.transform, false);
    }

    /// <summary>
    ///  Call a function that was added in the button when it was created
    /// </summary>
    /// <param name="action"></param>
    private void OnClick(Action action)
    {
        // A null action passed when the slot was created would throw here.
        action();
    }

    public void ChangeShops()
    {
        // The flag is flipped first so the panels and title below follow the new state, using the
        // same rules as Start.
        isBuildingsActive = !isBuildingsActive;

        /// Choose the actual active shop
        container_buildings.SetActive(isBuildingsActive);
        container_weapons.SetActive(!isBuildingsActive);

        /// Salect actual button text
        if (isBuildingsActive)
        {
            button_title.text = "Weapons";
        }
        else
        {
            button_title.text = "Buildings";
        }
    }
}
