/*
 * Spawns one enemy from the EnemyAssets prefab at each spawn point on Start and gives each the
 * player's body. It keeps a list of their controllers, and each frame it destroys and drops
 * enemies whose health has reached zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySystem : MonoBehaviour
{
    
    public Rigidbody2D player;
    [SerializeField]public Transform[] spawnPoints;

    [HideInInspector]public List<EnemyContoller> enemyList;
    void Start()
    {
        enemyList = new List<EnemyContoller>();

        for (int i = 0; i < spawnPoints.Length; i++)
        {
            // EnemyAssets.i is already set here, because every Awake runs before any Start.
            SpawnEnemy(EnemyAssets.i.Basic,i);
        }
    }

    private void Update()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            if(enemyList[i].health<=0)
            {
                enemyList[i].DestroySelf();
                enemyList.RemoveAt(i);
            }
        }
    }

    public void SpawnEnemy(GameObject enemy, int spawnIndex )
    {
        GameObject newEnemy = GameObject.Instantiate(enemy, spawnPoints[spawnIndex].position, Quaternion.Euler(0, 0, 0));
        EnemyContoller script = newEnemy.GetComponent<EnemyContoller>();
        script.Player = player;
        enemyList.Add(script);
    }
}
