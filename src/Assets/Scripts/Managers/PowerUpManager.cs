/*
 * Spawns power-up pickups from a prefab, either of a requested type or chosen by a weighted random
 * roll over the PowerUpData list. Each pickup gets a callback that looks up the effect registered
 * for its type in the dictionary passed to SetPowerupActions. That dictionary must be set, with an
 * entry for each dropped type, before any pickup is collected, or the lookup throws. The spawned
 * object is pushed by a small random force.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpManager : MonoBehaviour
{
    public GameObject instance;
    public List<PowerUpData>data;
    private Dictionary<PowerUpType, System.Action>powerup_actions;

    public void SetPowerupActions(Dictionary<PowerUpType, Action> powerup_actions)
    {
        this.powerup_actions=powerup_actions;
    }
    
    /// <summary>
    /// Uses the first listed power-up whose type matches; only the Life type spawns anything here.
    /// </summary>
    public void DropPowerUp(PowerUpType type, Vector2 position)
    {
        foreach(var data in data)
        {
            if(data.type==type)
            {
                switch(type)
                {
                    case PowerUpType.Life:DropPowerUp(()=>{if(powerup_actions[type]!=null)powerup_actions[type]();},data,position);break;
                    case PowerUpType.Ammo:break;
                }
                break;
            }

        } 
    }

    public void DropPowerUp(Vector2 position)
    {
        var rnd=UnityEngine.Random.value;
        var prob=0f;

        foreach(var data in this.data)
        {
            prob+=data.prob;

            // Weights accumulate, so with weights 0.2 and 0.3 a roll of 0.35 selects the second
            // entry; a roll above the total drops nothing.
            if(rnd<prob)
            {
                switch(data.type)
                {
                    case PowerUpType.Life:DropPowerUp(()=>{if(powerup_actions[data.type]!=null)powerup_actions[data.type]();},data,position);break;
                    case PowerUpType.Ammo:DropPowerUp(() => { if (powerup_actions[data.type] != null) powerup_actions[data.type](); }, data, position); break;
                    case PowerUpType.Coins:DropPowerUp(()=>{if(powerup_actions[data.type]!=null)powerup_actions[data.type]();},data,position);break;
                }

                break;
            }
        }
    }

    private void DropPowerUp(Action OnPickup, PowerUpData data, Vector2 position)
    {
        var go=Instantiate(instance);
        go.transform.position=position;
        go.GetComponent<SpriteRenderer>().sprite=data.sprite;
        go.GetComponent<PowerUpController>().Inicialize(OnPickup);

        // Both components lie in [0,1], so the push always points toward positive x and y.
        var direction=new Vector2(UnityEngine.Random.value,UnityEngine.Random.value);
        go.GetComponent<Rigidbody2D>().AddForce(direction*10);
    }
}
