/*
 * Player locomotion. Update reads axis input, buffers the Space press for dashInputBufferTimer
 * seconds, and starts a dash toward the mouse when one is allowed. FixedUpdate applies run forces
 * whenever no dash is active. The dash holds dashSpeed for dashAttackDuration with the hitbox and
 * aim object off, then coasts at dashEndSpeed before the cooldown starts. Dashing and moving add
 * heat through the Overheat on the same object, and IsReloading, set by PlayerShoot, blocks
 * dashing.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public PlayerData Data;

    private Rigidbody2D body;
    private Transform transform;
    private Overheat overheat;

    public Collider2D hitbox;
    public GameObject aimGO;
    
    private Vector2 moveInput;
    private float _dashCooldownTimer;
    /// <summary>
    /// Time left on the buffered dash press. A positive value means a press is still pending.
    /// </summary>
    public float LastOnDashkeypressed { get; private set; }   
    public bool IsReloading;

    private Vector2 _lastDashDir;
    public bool IsDashing { get; private set; }

   

    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        transform = GetComponent<Transform>();
        overheat = GetComponent<Overheat>();
    }

    void Update()
    {
        _dashCooldownTimer -= Time.deltaTime;
        LastOnDashkeypressed -= Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Space))
        {
            LastOnDashkeypressed = Data.dashInputBufferTimer;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        moveInput.x = Input.GetAxisRaw("Horizontal");
        moveInput.y = Input.GetAxisRaw("Vertical");

        if(LastOnDashkeypressed>0 && CanDash() )
        {
            _lastDashDir = GetMouseToDashDir();

            IsDashing = true;
            overheat.AddHeat(Data.dashCost);
            StartCoroutine("StartDash", _lastDashDir);
        }

        if (moveInput.magnitude > 0f && !IsReloading)
        {
            // Moving while not reloading adds heat at heatDropRate, the same rate Overheat cools
            // at. This cancels the idle cooldown.
            overheat.AddHeat(Data.heatDropRate * Time.deltaTime);
        }
    }

    private void FixedUpdate()
    {
        if(!IsDashing)
            Run();
    }
    private void Run()
    {
        Vector2 targetSpeed = moveInput * Data.maxRunSpeed;
       if(overheat.IsOverheat)
        targetSpeed *= Data.overheatSlow;
       // Accelerates toward a nonzero target and decelerates toward rest. The force is
       // proportional to the velocity gap, so a gap of 4 with a gain of 50 gives a force of 200.
       float accelrate = (Mathf.Abs(targetSpeed.magnitude) > 0.01f) ? Data.runAccelAmount : Data.runDeccelAmount;
        Vector2 speedDif = targetSpeed - body.velocity;
        Vector2 movement = speedDif * accelrate;

        body.AddForce(movement);
    }
    public void Turn()
    {   
        transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
    }

    private IEnumerator StartDash(Vector2 dir)
    {
        // Clears the buffer so the same press cannot start a second dash.
        LastOnDashkeypressed = 0;
        float startTime = Time.time;
        hitbox.gameObject.SetActive(false);
        aimGO.SetActive(false);
        while (Time.time - startTime <= Data.dashAttackDuration)
        {
            // Velocity is reset every frame to hold dashSpeed along dir.
            body.velocity = dir.normalized * Data.dashSpeed;
            yield return null;
        }
        // The hitbox returns for the coast phase, but the aim object stays hidden until the dash
        // ends.
        hitbox.gameObject.SetActive(true);
        startTime = Time.time;
        body.velocity = Data.dashEndSpeed * dir.normalized;
        while(Time.time - startTime <= Data.dashEndDuration)
        {
            yield return null;
        }
        // Run resumes in FixedUpdate from here. The cooldown starts only now, after both phases.
        IsDashing = false;
        _dashCooldownTimer = Data.dashCooldownTime;
        aimGO.SetActive(true);
    }

    private bool CanDash()
    {
        return !IsDashing && _dashCooldownTimer <= 0 && !overheat.IsOverheat && !IsReloading;
    }

    private Vector2 GetMouseToDashDir()
    {
        return MouseToPlayerDistance();
    }
    Vector2 MouseToPlayerDistance()
    {
        Vector2 mouseScreenPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        mouseScreenPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        // Returns an unnormalised offset, which StartDash normalises.
        return  mouseScreenPosition - body.position;
    }
}
