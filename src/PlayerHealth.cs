/*
 * Holds the player's health, starting from PlayerData. It lowers health and updates the bar when
 * the player is hit by an Enemy-tagged bullet trigger or touches an object on the Enemy layer.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public float health;
    public HealthBar healthBar;
    public PlayerData Data;
    private void Start()
    {
        health = Data.playerHealth;
        healthBar.SetMaxHeath(Data.playerHealth);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {
            var enemybullet = collision.GetComponent<Bullet>();
            health -= enemybullet.damage;
            healthBar.SetHealth(health);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == LayerMask.NameToLayer("Enemy"))
        {
            health -= Data.entityCollsionDmg;
            healthBar.SetHealth(health);
        }
    }

}
