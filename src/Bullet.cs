/*
 * Projectile that removes itself after a delay, which the shooter passes through
 * SendMessage("Destruct"). It is also removed on touching any collider whose tag differs from its
 * own; shooters set that tag to mark the owning side.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public PlayerData Data;

    public float destroyTime;
    public float damage;

    public Rigidbody2D body;

    void Start()
    {
        body = GetComponent<Rigidbody2D>();
    }

    void Destruct(float t) => StartCoroutine("SelfDestruct", t);

    IEnumerator SelfDestruct(float t)
    {
        yield return new WaitForSeconds(t);
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (gameObject.tag != collision.tag)
        {
            Destroy(gameObject);
        }
    }
}
