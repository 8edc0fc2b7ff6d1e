/*
 * Updates the game HUD: point bar, money, ammo and wave text, a timer banner, the shop panel and a
 * ghost icon for building placement. ShowDefenseUI and HideDefenseUI switch between two phases. In
 * the defense phase, the ammo and health panel follows the position stored in PlayerData. In the
 * building phase, E toggles the shop and the ghost icon follows the mouse while active. Shop
 * buttons are added through ShopUI with callbacks that close the shop before running the given
 * action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameUIController : MonoBehaviour
{
    public GameObject pointsUI;

    public TextMeshProUGUI moneyTextUI;
    public TextMeshProUGUI ammoTextUI;
    public TextMeshProUGUI waveTextUI;

    public GameObject playerAmmoHealthUI;

    private readonly Vector3 OFFSET=new Vector3(0,1);

    public PlayerData playerData;

    public Button slot;
    public GameObject ghostBlock;

    public Canvas canvas;


    public TextMeshProUGUI timerText;
    public GameObject container;

    private bool ghostActive;

    public GameObject shop;

    public bool buildingIsSelected;

    private bool isDefenseFase;

    public void UpdatePoints(float percentage)
    {
        // Scales only x, so the bar shrinks toward its pivot.
        pointsUI.transform.localScale=new Vector3(percentage,1,1);
    }

    public void UpdateAmmo(int ammo)
    {
        // Counts above 999 are shown in thousands, keeping at most two digits: 5000 becomes 5K and
        // 45678 becomes 45K.
        if(ammo>999)
        {
            var str=(ammo/1000).ToString();
            str=str.Substring(0,Mathf.Min(str.Length,2));
            str+="K";
            ammoTextUI.text=str;
        }
        else
            ammoTextUI.text=ammo.ToString();
    }

    public void UpdateWave(int value)
    {
        waveTextUI.text=value.ToString();
    }

    public void UpdateMoney(int money)
    {
        moneyTextUI.text=money.ToString();
    }

    private void Update()
    {
        if(isDefenseFase)
        {
            // The panel sits one world unit above the player, converted to screen space each
            // frame.
            playerAmmoHealthUI.GetComponent<RectTransform>().position=Camera.main.WorldToScreenPoint(playerData.playerPosition+(Vector2)OFFSET);
        }
        else
        {
            if(Input.GetKeyDown(KeyCode.E))
            {
                shop.SetActive(!shop.activeSelf);

                // Opening the shop hides the ghost icon and clears buildingIsSelected.
                if(shop.activeSelf)
                {
                    HideGhostBlock();
                }
            }

            //GhostBlock
            if(ghostActive){
    
                Vector2 localPoint;
                // The mouse position is turned into the canvas's local space and back to world
                // space, so the ghost lands under the cursor.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(
                    canvas.transform as RectTransform,
                    Input.mousePosition, canvas.worldCamera,
                    out localPoint);

                ghostBlock.transform.position=canvas.transform.TransformPoint(localPoint);
            }
        }
    }

    public void ShowBuildingUI()
    {
        // Only leaves the defense phase; it does not open the shop.
        isDefenseFase=false;
    }

    public void HideBuildingUI()
    {
        shop.SetActive(false);
    }

    public void HideDefenseUI()
    {
        playerAmmoHealthUI.SetActive(false);
        isDefenseFase=false;
    }

    public void ShowDefenseUI()
    {
        playerAmmoHealthUI.SetActive(true);
        isDefenseFase=true;
    }

    public void InicializeBuildingBar(int numberOfBuilding)
    {
    }

    public void AddBuildingButton(Sprite icon, int price, string descriptionText,Action action)
    {
        // The shop closes before the purchase action runs.
        GetComponent<ShopUI>().AddBuildingShoppingSlot(icon,price,descriptionText,()=>{
                    shop.SetActive(false);
                    action.Invoke();});
    }

    public void AddWeaponButton(Sprite icon, int price, string descriptionText,Action action)
    {
        GetComponent<ShopUI>().AddWeaponsShoppingSlot(icon,price,descriptionText,()=>{
                    shop.SetActive(false);
                    action.Invoke();});
    }

    internal void ShowGhostBlock(Sprite icon)
    {
        ghostActive=true;
        ghostBlock.SetActive(true);
        ghostBlock.GetComponent<UnityEngine.UI.Image>().sprite=icon;
    }

    internal void HideGhostBlock()
    {
        ghostActive=false;
        ghostBlock.SetActive(false);
        buildingIsSelected=false;
    }

    public void ShowTimer(string message)
    {
        timerText.gameObject.SetActive(true);
        timerText.text=message;

        var image=container.GetComponent<Image>();
        if(image!=null)
            image.color=new Color(1,0,0,0.4f);
    }

    public void HideTimer()
    {
        timerText.gameObject.SetActive(false);

        var image=container.GetComponent<Image>();
        if(image!=null)
            image.color=new Color(1, 1, 1, 0);
    }
}
