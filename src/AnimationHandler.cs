/*
 * Drives the player's Animator each frame from the mouse position, the movement axes and
 * PlayerMovement's dash flag. The mouse's offset from the player sets the facing: above the player
 * means back-facing, and its left or right side sets mirroring through PlayerMovement.Turn, which
 * is tracked in scale. The dash entry and landing clips set a lock timer, so idle and run requests
 * are ignored until the lock runs out.
 */
using UnityEngine;

public class AnimationHandler : MonoBehaviour
{
    public PlayerMovement i;

    internal Animator animator;
    private float inputX;
    private float inputY;
    /// <summary>
    /// Seconds left during which PlayAnimation ignores requests. It counts down every frame and is
    /// free once it goes negative.
    /// </summary>
    private float priorityAnimationTime;

    private Vector2 pointDir;
    private bool IsFacingBack = false;
    public bool IsFacingRight;
    /// <summary>
    /// The sign mirrors the player's horizontal flip: 1 when unflipped and -1 after an odd number
    /// of turns. GunController reads it to aim.
    /// </summary>
    public int scale { get; private set; }

    /// <summary>
    /// Set on the first dashing frame and cleared when the landing clip starts. This makes
    /// DashEnter play once, then DashFlight, then a single DashLand.
    /// </summary>
    private bool DashStateChange;

    void Awake()
    {
        animator = GetComponent<Animator>();
        scale = 1;
    }
    void Start()
    {
        pointDir = MouseToPlayerDistance();
        if(pointDir.x >= 0f)
        {
            IsFacingRight = true;
        } else
        {
            IsFacingRight = false;
        }
    }

    void Update()
    {
        priorityAnimationTime-= Time.deltaTime;

        pointDir = MouseToPlayerDistance();

        inputX = Input.GetAxisRaw("Horizontal");
        inputY = Input.GetAxisRaw("Vertical");

        // A y offset of exactly zero keeps the previous back or front facing.
        if (pointDir.y > 0)
        {
            IsFacingBack = true;
        }else if (pointDir.y < 0)
        {
            IsFacingBack = false;
        }
        if (pointDir.x >= 0)
        {
            IsFacingRight = true;
        }else
        {
            IsFacingRight = false;
        }

        CheckDirectionToFace();

        // Player States
        if (i.IsDashing)
        {
            if (!DashStateChange)
            {
                PlayAnimation(AnimStates.DashE);
                // Locks out other clips for a tenth of the current state's length.
                priorityAnimationTime = animator.GetCurrentAnimatorStateInfo(0).length * 0.1f;
                DashStateChange = true;
            }else
            {
                PlayAnimation(AnimStates.DashF);
            }
        }else
        {
            if (DashStateChange)
            {
                PlayAnimation(AnimStates.DashL);
                // Landing locks out other clips for 0.8 of the current state's length.
                priorityAnimationTime = animator.GetCurrentAnimatorStateInfo(0).length * 0.8f;
                DashStateChange = false;
            } else
            {
                if (inputX == 0 && inputY == 0)
                    {
                    if (IsFacingBack)
                        PlayAnimation(AnimStates.IdleB);
                    else
                        PlayAnimation(AnimStates.Idle);
                } else
                    {
                    if (IsFacingBack)
                        PlayAnimation(AnimStates.RunB);
                    else
                        PlayAnimation(AnimStates.Run);
                }
            }
        }
    }

    Vector2 MouseToPlayerDistance()
    {
        Vector3 mouseScreenPosition =  new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        mouseScreenPosition = Camera.main.ScreenToWorldPoint(mouseScreenPosition);
        return mouseScreenPosition - transform.position;
    }

    private void CheckDirectionToFace()
    {
        // Turns only when the wanted side disagrees with the sign of scale, so the transform flips
        // once per change rather than every frame.
        if(IsFacingRight && scale < 0)
        {
            i.Turn();
            scale *= -1;
        }else if(!IsFacingRight && scale > 0)
        {
            i.Turn();
            scale *= -1;
        }
    }

    void PlayAnimation(string animation)
    {
        if(priorityAnimationTime < 0)
        animator.Play(animation);
    }
}
