using UnityEngine;

/// <summary>
/// Lets each weapon be created from the asset menu and configured as an asset.
/// </summary>
[CreateAssetMenu]
public class WeaponData : ScriptableObject
{
    /// <summary>
    /// This field hides UnityEngine.Object.name on the asset.
    /// </summary>
    public string name;
    
    public float damage;
    
    public Sprite armsSprite;

    public Sprite icon;

    /// <summary>
    ///  Value that will be discount from player's coins when buying a weapon 
    /// </summary>
    public int cost;

    /// <summary>
    ///  Specify if the bullets should explode when hit an enemy
    /// </summary>
    public bool explosive;

    /// <summary>
    ///  Time between each shoot -> The lesser the faster it will shooting and vice-versa
    /// </summary>
    public float fire_rate;

    /// <summary>
    ///  Specify if you need to shoot at each shoot the player does or not
    /// </summary>
    public bool automatic;

    /// <summary>
    ///  Specify if when you shoot will create a single or multiple bullets that can bounce off enemies 
    /// </summary>
    public bool multipleShots;
}
