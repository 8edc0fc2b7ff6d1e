/*
 * Drives the player each frame: keyboard movement, aiming the arms at the mouse, firing on click
 * and cycling weapons with R. Inicialize must run before play, since it stores the weapon list and
 * death callback and sets up health and the first weapon through WeaponController. Firing goes
 * through WeaponController with OnFire as the callback, which spends one round from the shared
 * PlayerData. Touching a power-up runs its pickup action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private float speed=3;
    public PlayerData data;
    private int currentWeapon;

    public Animator animator;
    public Transform shoulder;
    public SpriteRenderer arms;
    public WeaponController weaponController;
    public bool canMove;

    private List<WeaponData> weapons;

    System.Action OnDeath;

    private void Start()
    {
        canMove = true;
    }

    public void Inicialize(List<WeaponData> weapons,System.Action OnBulletCollision, System.Action OnDeath)
    {
        this.weapons = weapons;
        currentWeapon = 0;
        this.OnDeath=OnDeath;

        GetComponent<PlayerHealthController>().InicializePlayerHealth(data.health);

        arms.sprite = weapons[currentWeapon].armsSprite;

        weaponController.Inicialize(weapons[currentWeapon], OnBulletCollision);
    }

    public void AddWeapon(WeaponData data)
    {
        weapons.Add(data);
    }

    public bool HasWeapon(WeaponData data)
    {
        return weapons.Contains(data);
    }

    void Update()
    {
        // The R check sits outside this guard, so weapons can be cycled even while movement is
        // disabled.
        if (canMove)
        {
            HandleMovement();
            HandleArmRotation();
            HandleWeapon();
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            RotateWeapon();
        }
    }

    public void Respawn()
    {
        GetComponent<PlayerHealthController>().InicializePlayerHealth(data.health);
        // Health is refilled first, then the death callback given to Inicialize runs;
        // PlayerHealthController calls this when health reaches zero.
        OnDeath.Invoke();
    }

    public void HandleMovement()
    {
        var inputHorizotanl = Input.GetAxisRaw("Horizontal");
        var inputVertical=Input.GetAxisRaw("Vertical");

        transform.position += speed * Time.deltaTime * new Vector3(inputHorizotanl,inputVertical);

        // Mirrors the position into PlayerData every frame so the HUD can follow the player.
        data.playerPosition=transform.position;

        // With keyboard raw axes this is 0 when idle, 1 for straight movement and 2 for diagonal
        // movement.
        animator.SetFloat("Speed", Mathf.Abs(inputHorizotanl) + Mathf.Abs(inputVertical));
    }

    public void HandleArmRotation()
    {
        var worldCursorPosition=Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // A cursor within half a unit of the player leaves the arm angle and facing unchanged.
        if(Vector2.Distance(worldCursorPosition, transform.position)>0.5f)
        {
            //Rotate arms
            float angle = -Vector3.Angle(Vector3.up, worldCursorPosition - transform.position);
            // Vector3.Angle is unsigned, so after negating, a cursor straight up gives 90 and one
            // directly right gives 0; the left side is handled by flipping the body below.
            shoulder.transform.localEulerAngles = new Vector3(0, 0, angle+90);

            // The body turns 180 degrees around Y when the cursor is left of the weapon.
            if (worldCursorPosition.x > weaponController.gameObject.transform.position.x)
                transform.eulerAngles = Vector3.zero;
            else
                transform.eulerAngles = new Vector3(0, -180, 0);
        }
    }

    public void Reset()
    {
        weaponController.ready = true;
    }

    void HandleWeapon()
    {
        //MouseFire
        if(Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject() && data.ammoCount>0)
        {
            // Fires only on the press frame, when the pointer is not over UI and ammo remains;
            // OnFire then takes one round.
            weaponController.Fire(OnFire);
        }
    }

    void OnFire()
    {
        data.ammoCount--;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        var pw=collision.gameObject.GetComponent<PowerUpController>();

        // Runs the power-up's pickup action, which applies its effect and destroys the power-up
        // object.
        if(pw!=null){
            pw.GetAction().Invoke();
        }

   }

    public void RotateWeapon()
    {
        // Any shot in progress is cancelled before the weapon is swapped.
        CancelShooting();

        currentWeapon++;

        // The counter is never wrapped and the modulo picks the weapon, so with three weapons it
        // goes 1, 2, then 3 % 3 = 0.
        var weapon = weapons[currentWeapon % weapons.Count];

        weaponController.ChangeWeapon(weapon);

        arms.sprite = weapon.armsSprite;
    }

    internal void CancelShooting()
    {
        weaponController.CancelShooting();
    }
}
