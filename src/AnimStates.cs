/*
 * Holds the animator state names that AnimationHandler plays for the player and EnemyContoller
 * plays for the enemy. Each string must match a state name in the matching Animator controller, or
 * Animator.Play will not find it.
 */
using UnityEngine;

public static class AnimStates
{
    public static readonly string Idle = "PlayerIdle";
    public static readonly string IdleB = "PlayerIdleBack";
    public static readonly string Run = "PlayerRun";
    public static readonly string RunB = "PlayerRunBack";

    public static readonly string DashE = "DashEnter";
    public static readonly string DashF = "DashFlight";
    public static readonly string DashL = "DashLand";

    public static readonly string CointIdle = "CointStand";
    public static readonly string CointIdleB = "CointStandB";
    public static readonly string CointRun = "CointRun";
    public static readonly string CointRunB = "CointRunB";
}
