/*
 * Scene-wide static handle, set in Awake, to the enemy prefab that EnemySystem spawns.
 */
using UnityEngine;

public class EnemyAssets : MonoBehaviour
{
    public static EnemyAssets i;

    public GameObject Basic;

    private void Awake()
    {
        i = this;
    }
}
