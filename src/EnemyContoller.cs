/*
 * AI for one enemy. Every half second it asks the A* Seeker for a path to the player. Each frame
 * it steps through the path's waypoints, shoots when in range with a clear line of sight, and
 * picks run or idle animations. FixedUpdate pushes the body toward the current waypoint unless it
 * is near enough to the player with no terrain in the way. Health drops from Player-tagged bullet
 * triggers and from contact with the Player layer; EnemySystem reads health and destroys the
 * enemy.
 */
using Pathfinding;
using UnityEngine;

public class EnemyContoller : MonoBehaviour
{
    public EnemyData Data;

    /// <summary>
    /// Assigned by EnemySystem on spawn. It is both the path target and the aim target.
    /// </summary>
    public Rigidbody2D Player;
    private Rigidbody2D body;
    public Rigidbody2D bullet;
    Seeker seeker;

    internal Animator animator;

    private Vector2 playerDir;
    private Vector2 moveDir;
    private float playerDistance;
    private float shootBufferTimer;

    private bool IsOnWall;
    bool IsFacingBack;
    bool IsFacingRight;
    Path path;
    /// <summary>
    /// Index into path.vectorPath of the waypoint being steered toward. It resets to 0 each time a
    /// new path arrives.
    /// </summary>
    int currentWaypoint = 0;

    public float health;

    LayerMask terrainMask;
    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        seeker = GetComponent<Seeker>();
        animator = GetComponent<Animator>();
    }

    private void UpdatePath()
    {
        // Skips the request while an earlier path is still being computed, so requests do not pile
        // up.
        if (seeker.IsDone())
            seeker.StartPath(body.position, Player.position, OnPathComplete);
    }

    void Start()
    {
        IsFacingRight = true;
        terrainMask = LayerMask.GetMask("Terrain");
        health = Data.enemyHealth;
        InvokeRepeating("UpdatePath", 0f, 0.5f);

    }

    void Update()
    {
        shootBufferTimer -= Time.deltaTime;

        SetMoveParams();


        if (CanShoot())
        {
            Shoot();
            shootBufferTimer = Data.shootRate;
        }
        // Facing only updates while the enemy moves sideways, so a stopped enemy keeps its last
        // side.
        if (body.velocity.x!=0)
        CheckDirectionToFace(moveDir.x > 0);

        if (moveDir.y > 0)
        {
            IsFacingBack = true;
        }
        else if (moveDir.y < 0)
        {
            IsFacingBack = false;
        }

        if (body.velocity.x != 0 || body.velocity.y != 0)
        {
            if (IsFacingBack)
                PlayAnimation(AnimStates.CointRunB);
            else
                PlayAnimation(AnimStates.CointRun);
            
        }
        else
        {
            if (IsFacingBack)
                PlayAnimation(AnimStates.CointIdleB);
            else
                PlayAnimation(AnimStates.CointIdle);
        }
    }

    private void FixedUpdate()
    {
        Run();
    }

    private void CheckDirectionToFace(bool dir)
    {
        if (dir != IsFacingRight)
            Turn();

        IsFacingRight = dir;
    }

    private void Turn()
    {
        transform.localScale = new Vector2(-transform.localScale.x, transform.localScale.y);
    }

    private void Run()
    {
        
        // Terrain on the straight line to the player, or terrain within radius 1, counts as being
        // on a wall.
        RaycastHit2D wallCheck = Physics2D.Raycast(transform.position, playerDir, playerDistance, terrainMask);
        
        if (wallCheck.collider != null)
        {
            IsOnWall = true;
        } else
        {
            if(Physics2D.OverlapCircle(transform.position, 1f, terrainMask) !=null)
            {
                IsOnWall = true;
            }else
            IsOnWall = false;
        }

        Vector2 force = moveDir * Data.runSpeed * Time.deltaTime;
        // Keeps pushing when farther than aproachLimit, or when terrain blocks or touches it even
        // close to the player. Otherwise it stops dead.
        if (playerDistance > Data.aproachLimit || IsOnWall)
        {
            body.AddForce(force);
        }else
        {
            body.velocity = Vector2.zero;
        }
    }
    private void SetMoveParams()
    {
        playerDir = Player.transform.position - transform.position;
        playerDistance = playerDir.magnitude;
       
        // Starts above the threshold, so once every waypoint is passed the index is not advanced
        // further.
        float distanceFromWaypoint = Data.nextWaypointDistance+1;
        if (path == null)
            return;

        if (currentWaypoint < path.vectorPath.Count)
        {
            distanceFromWaypoint = Vector2.Distance(body.position, path.vectorPath[currentWaypoint]);
        }

        if (distanceFromWaypoint < Data.nextWaypointDistance)
        {
            currentWaypoint++;
        }
        // After the last waypoint, moveDir keeps its previous value.
        if (currentWaypoint < path.vectorPath.Count)
            moveDir = ((Vector2)path.vectorPath[currentWaypoint] - body.position).normalized;
    }

    private bool CanShoot()
    {
        RaycastHit2D wallCheck = Physics2D.Raycast(transform.position, playerDir, playerDistance, terrainMask);
        // Shoots only after the cooldown, within shootRange, and with no terrain on the line to
        // the player.
        return (shootBufferTimer < 0f && playerDistance <= Data.shootRange && wallCheck.collider == null);
    }
    private void Shoot()
    {
        Vector2 dir = playerDir;
        float angle = Vector2.SignedAngle(Vector2.right, dir);
        // Random spread of up to 10 degrees either way. The same value turns both the sprite
        // rotation and the velocity.
        float rand = Random.Range(-10f, 10f);
        Vector3 offset = dir.normalized*Data.fireOffset;
        // The bullet sprite points along local +y, so the -90 turns it to face dir.
        Rigidbody2D newBullet = Instantiate(bullet, transform.position+ offset , Quaternion.Euler(0, 0, angle-90+rand));
        dir = PlayerShoot.rotate(dir, rand);
        newBullet.velocity = Data.bulletSpeed * dir.normalized;
        newBullet.gameObject.tag = "Enemy";
        // Bullet's Destruct starts its timed self-destruct.
        newBullet.SendMessage("Destruct", Data.bulletFlightTime);
    }
    void OnPathComplete(Path p)
    {
        // Failed paths are ignored, so the previous path stays in use.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
        private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            // Player-tagged triggers are treated as player bullets. Their damage is subtracted,
            // and the enemy is knocked along the bullet's direction with impulse 2.
            var playerBullet = collision.GetComponent<Bullet>();
            health -= playerBullet.damage;
            body.AddForce(playerBullet.body.velocity.normalized*2, ForceMode2D.Impulse);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            health -= Data.entityCollsionDmg;
        }
    }

    /// <summary>
    /// Called by EnemySystem once health is zero or below.
    /// </summary>
    public void DestroySelf()
    {
        Destroy(gameObject);
    }


    void PlayAnimation(string animation )
    {
        animator.Play(animation);
    }
}
