/*
 * Plays two enemies through the frame loop against the player and checks how they behave and how
 * damage flows both ways. Each test reads enemies by index from the enemy list, with index 0 as
 * the one spawned at (0, 9) and index 1 as the one that paths around the wall. The tests check
 * chasing, facing, animation states, aimed shots with a fixed speed and spread, line-of-sight
 * blocking, contact damage, the dash's hit immunity, and knockback up to removal.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTests
{
    /// <summary>
    /// Runs two frames before indexing, so the list already holds the spawned enemies.
    /// </summary>
    EnemyContoller Spawned(int index)
    {
        Run(2);
        return w.enemySystem.enemyList[index];
    }

    [Fact]
    public void EnemiesSpawnAndChaseAroundTheWallFacingTheirWay()
    {
        Run(1);
        Assert.Equal(2, w.enemySystem.enemyList.Count);
        var north = w.enemySystem.enemyList[0].GetComponent<Rigidbody2D>();
        var south = w.enemySystem.enemyList[1].GetComponent<Rigidbody2D>();
        Assert.Equal(new Vector2(0, 9), north.position);
        bool aroundTheWall = false, facedLeft = false;
        var states = new HashSet<string>();
        for (var i = 0; i < 300; i++)
        {
            Run(1);
            // The south enemy counts as having gone around the wall once it is more than 3.5 units
            // sideways and below y = -4.5.
            aroundTheWall |= Mathf.Abs(south.position.x) > 3.5f && south.position.y < -4.5f;
            // Facing left means moving left faster than 0.5 while the sprite's x scale is flipped
            // negative.
            facedLeft |= south.velocity.x < -0.5f && south.transform.localScale.x < 0;
            states.Add(south.GetComponent<Animator>().state);
        }
        Assert.True(aroundTheWall);
        Assert.True(facedLeft);
        Assert.Contains("CointRunB", states);
        foreach (var enemy in new[] { north, south })
        {
            // Both enemies end the chase standing still, 3 to 4 units from the player.
            Assert.InRange(Vector2.Distance(enemy.position, w.player.position), 3f, 4f);
            Assert.Equal(Vector2.zero, enemy.velocity);
        }
        Assert.Equal("CointStand", north.GetComponent<Animator>().state);
    }

    [Fact]
    public void AnEnemyInRangeAndSightShootsEveryShootRate()
    {
        var fired = new HashSet<GameObject>();
        // Collects distinct bullet objects, so one that leaves the scene still counts.
        while (fired.Count == 0)
        {
            Run(1);
            fired.UnionWith(Bullets("Enemy"));
        }
        var north = w.enemySystem.enemyList[0].GetComponent<Rigidbody2D>();
        Assert.InRange(Vector2.Distance(north.position, w.player.position), 5f, 6f);
        var bullet = fired.Single().GetComponent<Rigidbody2D>();
        Assert.Equal(8, bullet.velocity.magnitude, 3);
        // The shot may stray at most 10.5 degrees from the line to the player.
        Assert.InRange(Vector2.SignedAngle(w.player.position - north.position, bullet.velocity), -10.5f, 10.5f);
        for (var i = 0; i < 55; i++)
        {
            Run(1);
            fired.UnionWith(Bullets("Enemy"));
        }
        // Within the next 55 frames exactly one more shot follows, so the shoot rate allows a
        // second shot there but not a third.
        Assert.Equal(2, fired.Count);
    }

    [Fact]
    public void NoEnemyShootsThroughTheWall()
    {
        // Puts the player where the wall separates them from the south enemy, which still comes
        // within 6 units without firing.
        w.player.position = new Vector2(0, -4.2f);
        for (var i = 0; i < 25; i++)
        {
            Run(1);
            Assert.Empty(Bullets("Enemy"));
        }
        Assert.InRange(Vector2.Distance(w.enemySystem.enemyList[1].GetComponent<Rigidbody2D>().position, w.player.position), 0f, 6f);
    }

    [Fact]
    public void AnEnemyBulletTakesItsDamageAndVanishes()
    {
        do Run(1);
        while (w.health.health == 100);
        Assert.Equal(90, w.health.health);
        Assert.Equal(90, w.healthBar.slider.value);
        // After the hit, no enemy bullet remains within 0.5 units of the player.
        Assert.DoesNotContain(Bullets("Enemy"), b => Vector2.Distance(b.transform.position, w.player.position) < 0.5f);
    }

    [Fact]
    public void ContactHurtsBothOnceAndTheBarShowsTheNewHealth()
    {
        var north = Spawned(0);
        north.GetComponent<Rigidbody2D>().position = new Vector2(0.5f, 0);
        Run(1);
        Assert.Equal(90, w.health.health);
        Assert.Equal(90, w.healthBar.slider.value);
        // The enemy starts at 30, so contact costs it 15 while the player loses 10.
        Assert.Equal(15, north.health);
        Run(5);
        // Five more frames of contact change nothing, so contact hurts only once.
        Assert.Equal(15, north.health);
    }

    [Fact]
    public void TheFastPhaseOfADashIsNotHit()
    {
        Aim(5, 0);
        Press(KeyCode.Space);
        ShootThePlayer();
        Assert.Equal(100, w.health.health);
        while (!w.hitbox.gameObject.activeSelf) Run(1);
        ShootThePlayer();
        Assert.Equal(90, w.health.health);
    }

    void ShootThePlayer()
    {
        // Spawns the bullet where the player will be one frame later, so it lands on the player
        // regardless of dash speed.
        var bullet = Object.Instantiate(w.bullet, w.player.position + w.player.velocity * Time.deltaTime, Quaternion.Euler(0, 0, 0));
        bullet.gameObject.tag = "Enemy";
        Run(1);
    }

    [Fact]
    public void PlayerBulletsHurtAndKnockBackAnEnemyUntilItIsRemovedAtZero()
    {
        var north = Spawned(0);
        var body = north.GetComponent<Rigidbody2D>();
        Aim(0, 9);
        Press(KeyCode.Mouse0);
        var before = body.velocity.y;
        // Keeps the vertical velocity from the frame before the hit, so the knockback is measured
        // as a change of 1.5 to 2.5.
        while (north.health == 30)
        {
            before = body.velocity.y;
            Run(1);
        }
        Assert.Equal(20, north.health);
        Assert.InRange(body.velocity.y - before, 1.5f, 2.5f);
        // Two more 10-damage hits take the enemy from 20 to 0, and within 20 frames it leaves both
        // the enemy list and the scene.
        Fire(2);
        Run(20);
        Assert.DoesNotContain(north, w.enemySystem.enemyList);
        Assert.DoesNotContain(north.gameObject, Scene.objects);
    }
}
