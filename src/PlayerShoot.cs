/*
 * Player firing and reloading. Mouse and R presses are buffered for a short window, and each frame
 * a pending reload wins over a pending shot; shooting with an empty magazine starts a reload
 * instead. A shot spends one round, spawns a Player-tagged Bullet toward the mouse with a small
 * random spread, shakes the camera, adds heat and starts the fire delay. A reload sets
 * PlayerMovement.IsReloading, waits reloadTime seconds in a coroutine and refills the ammo while a
 * bar counts down.
 */
using System.Collections;
using UnityEngine;

public class PlayerShoot : MonoBehaviour
{
    private Rigidbody2D body;
    public PlayerData Data;
    public PlayerMovement mov;

    public Rigidbody2D bullet;

    private Overheat overheat;
    public ScoreText ammoText;
    public HealthBar reloadBar;

    private float shootBufferTimer;
    private float reloadtimer;
    /// <summary>
    /// Rounds left in the magazine, from 0 up to Data.ammoCount.
    /// </summary>
    private int ammoCount;

    private float LastOnShootKeyPressed;
    private float LastOnReloadKeyPressed;
    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        overheat = GetComponent<Overheat>();
    }

    void Start()
    {
        ammoCount = Data.ammoCount;
        ammoText.SetValue(ammoCount);
        reloadBar.SetMaxHeath(Data.reloadTime);
        reloadBar.ToggleShow(false);

    }

    void Update()
    {
        shootBufferTimer -= Time.deltaTime;
        reloadtimer -= Time.deltaTime;
        LastOnShootKeyPressed -= Time.deltaTime;
        LastOnReloadKeyPressed -= Time.deltaTime;


        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            LastOnShootKeyPressed = Data.shootInputBufferTime;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            LastOnReloadKeyPressed = Data.reloadInputBufferTime;
        }

        // Reload is checked first, so a buffered R press beats a buffered shot in the same frame.
        if(LastOnReloadKeyPressed>0 && CanReload())
        {
                Reload();
        }
        else if(LastOnShootKeyPressed > 0 && CanShoot())
        {
            // CheckAmmo both tests for a round and spends it.
            if (CheckAmmo())
            {
                Shoot();
                CinemachineControl.Instance.ShakeCam(0.5f, 0.1f);
                overheat.AddHeat(Data.shootCost);
                shootBufferTimer = Data.shootBuffferTime;
                // Uses up the buffered press, so a single click gives only one shot.
                LastOnShootKeyPressed = 0;
            }
            else
            {
                // With an empty magazine the shot press triggers a reload. The reloadtimer check
                // in CanShoot then stops it repeating on the next frame.
                Reload();
            }
        }
        

        if(mov.IsReloading)
        {
            // The bar counts down from reloadTime toward zero while reloading.
            reloadBar.SetHealth(reloadtimer);
        }

    }

    private void Shoot()
    {
        Vector2 dir = GetMouseToShootDir();
        float angle = Vector2.SignedAngle(Vector2.right, dir);
        // Random spread of up to 2 degrees either way.
        float rand = Random.Range(-2f, 2f);
        Vector3 offset = dir.normalized * Data.fireOffset;
        // Spawns the bullet offset along the aim line. Its sprite is turned by angle minus 90 plus
        // the same spread.
        Rigidbody2D newBullet = Instantiate(bullet, transform.position + offset , Quaternion.Euler(0, 0, angle - 90 + rand));
        dir = rotate(dir, rand);
        newBullet.velocity = Data.bulletSpeed * dir.normalized;
        // The tag marks ownership: Bullet ignores colliders with the same tag, and EnemyContoller
        // takes damage from Player-tagged triggers.
        newBullet.gameObject.tag = "Player";
        newBullet.SendMessage("Destruct", Data.bulletFlightTime);
    }

    private bool CheckAmmo()
    {
        if (ammoCount > 0)
        {
            ammoCount--;
            ammoText.SetValue(ammoCount);
            return true;
        }
        return false;
    }

    private void Reload()
    {
        mov.IsReloading = true;
        reloadtimer = Data.reloadTime;
        overheat.AddHeat(Data.reloadCost);
        reloadBar.SetHealth(reloadtimer);
        reloadBar.ToggleShow(true);
        StartCoroutine("ReloadGun", Data.reloadTime);
    }


    private bool CanShoot()
    {
        return !mov.IsDashing && shootBufferTimer < 0f && reloadtimer < 0f && !overheat.IsOverheat;
    }
    
    private bool CanReload()
    {
        // Also requires a partly used magazine, so a full one is never reloaded.
        return !mov.IsDashing && reloadtimer < 0f && !overheat.IsOverheat && shootBufferTimer < 0f && ammoCount<Data.ammoCount;
    }

    IEnumerator ReloadGun(float t)
    {
        yield return new WaitForSeconds(t);
        // Refills to full. reloadtimer runs out at about the same time, which re-enables shooting.
        ammoCount = Data.ammoCount;
        ammoText.SetValue(ammoCount);
        mov.IsReloading = false;
        reloadBar.ToggleShow(false);

    }

    private Vector2 GetMouseToShootDir()
    {
        return MouseToPlayerDistance();
    }

    Vector2 MouseToPlayerDistance()
    {
        Vector2 mouseScreenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        mouseScreenPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        return mouseScreenPosition - body.position;
    }


    /// <summary>
    /// Rotates v counter-clockwise by delta degrees; for example, (1,0) turned by 90 gives (0,1).
    /// EnemyContoller also uses it for spread.
    /// </summary>
    public static Vector2 rotate(Vector2 v, float delta)
    {
        delta *= Mathf.Deg2Rad;
        return new Vector2(
            v.x * Mathf.Cos(delta) - v.y * Mathf.Sin(delta),
            v.x * Mathf.Sin(delta) + v.y * Mathf.Cos(delta)
        );
    }
}
