/*
 * Tunable values for an enemy, created as an asset from the Create menu. EnemyContoller reads them
 * for movement, pathing, shooting and health.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy Data")]
public class EnemyData : ScriptableObject
{
    [Header("AI")]
    public float runSpeed;
    public float shootRange;
    public float detectDist;
    public float aproachLimit;
    public float nextWaypointDistance;

    [Header("Shoot")]
    public float bulletFlightTime;
    public float bulletSpeed;
    public float shootRate;
    public float fireOffset;

    [Header("Health")]
    public float enemyHealth;
    public int entityCollsionDmg;

}
