/*
 * Player tuning values kept as an asset. The movement, shooting, health and overheat components
 * read them.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Player Data")]
public class PlayerData : ScriptableObject
{
    [Header("Run")]
    public float maxRunSpeed;
    public float runAcceleration;
    /// <summary>
    /// Computed in OnValidate and hidden from the Inspector.
    /// </summary>
    [HideInInspector] public float runAccelAmount;
    public float runDecceleration;
    [HideInInspector] public float runDeccelAmount;

    [Header("Dash")]
    public float dashCooldownTime;
    public float dashInputBufferTimer;
    public float dashSpeed;
    [Range(0f,1f)] public float dataSpeedReduce;
    public float dashEndSpeed;
    public float dashAttackDuration;
    public float dashEndDuration;

    [Header("Shoot")]
    public float bulletFlightTime;
    public float bulletSpeed;
    public int ammoCount;
    public float reloadTime;
    public float shootInputBufferTime;
    public float shootBuffferTime;
    public float fireOffset;
    public float reloadInputBufferTime;
    [Header("Health")]
    public int playerHealth;
    public int entityCollsionDmg;

    [Header("Heat")]
    public int maxHeat;
    public float overheatDowntime;
    public float heatDropRate;
    public float overheatSlow;
    public int dashCost;
    public int shootCost;
    public int reloadCost;

    private void OnValidate()
    {
        // Acceleration becomes a force gain of 25 times acceleration over max speed. For example,
        // acceleration 10 with max speed 5 gives 50; PlayerMovement multiplies the velocity gap by
        // this gain.
        runAccelAmount = (25f * runAcceleration)/maxRunSpeed;
        runDeccelAmount = (25f * runDecceleration) / maxRunSpeed;
        runAcceleration = Mathf.Clamp(runAcceleration, 0.01f, maxRunSpeed);
        runDecceleration = Mathf.Clamp(runDecceleration, 0.01f, maxRunSpeed);
    }
}
