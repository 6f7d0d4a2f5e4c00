// The host's part: the scene that the editor would hold, every field set as the inspector would, and the two
// data assets read from data/ and validated as the editor does.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Cinemachine;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Build wires one scene into the global Scene of the UnityEngine stub. It holds a camera with
/// shake noise, a vignette volume, three bars and an ammo label, bullet and enemy prefabs held out
/// of the scene, a player with hitbox and gun children, two spawn points and a wall of terrain
/// circles. The public fields keep handles to the parts that State reads back after frames have
/// run. Calling Build again clears the earlier scene and replaces it.
/// </summary>
public class World
{
    public PlayerData playerData;
    public EnemyData enemyData;
    public Rigidbody2D player;
    public PlayerMovement movement;
    public Overheat overheat;
    public PlayerHealth health;
    public Animator animator;
    public Collider2D hitbox;
    public Transform gun;
    public HealthBar healthBar, heatBar, reloadBar;
    public TextMeshProUGUI ammo;
    public CinemachineBasicMultiChannelPerlin noise;
    public Vignette vignette;
    public Rigidbody2D bullet;
    public EnemySystem enemySystem;

    public static World Build()
    {
        // Clearing first drops every object, coroutine, contact, input and the clock left by an
        // earlier Build, so a second call starts again from frame zero.
        Scene.Clear();
        // Layer names must be set before GetMask and NameToLayer below. A layer is its index in
        // this list, so Terrain is 1, and GetMask gives 1 << 1 = 2 as the pathfinding grid's
        // obstacle mask.
        LayerMask.names = new[] { "Default", "Terrain", "Player", "Enemy" };
        GridGraph.obstacles = LayerMask.GetMask("Terrain");
        var w = new World { playerData = Load<PlayerData>(), enemyData = Load<EnemyData>(), vignette = new Vignette() };

        // The MainCamera tag is what Camera.main searches the scene for.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var virtualCamera = new GameObject("Virtual Camera");
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        w.noise = virtualCamera.AddComponent<CinemachineBasicMultiChannelPerlin>();
        virtualCamera.AddComponent<CinemachineControl>();
        var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
        volume.profile = new PostProcessProfile();
        volume.profile.settings.Add(w.vignette);
        volume.gameObject.AddComponent<VignetteFlash>().m_Volume = volume;

        // Bar makes the first colour the gradient's value at 0 and the second its value at 1.
        w.healthBar = Bar("Health Bar", new Color(1, 0, 0), new Color(0, 1, 0));
        w.heatBar = Bar("Heat Bar", new Color(1, 1, 0), new Color(1, 0, 0));
        w.reloadBar = Bar("Reload Bar", new Color(1, 1, 1), new Color(1, 1, 1));
        w.ammo = new GameObject("Ammo").AddComponent<TextMeshProUGUI>();
        // PlayerShoot reaches the label through this ScoreText, which holds a reference to it.
        w.ammo.gameObject.AddComponent<ScoreText>().text = w.ammo;

        // Scene.Prefab takes the bullet out of the scene at once, so it never gets frames or
        // contacts and is not counted by State. Only clones made by Instantiate take part.
        var bullet = Scene.Prefab(new GameObject("Bullet"));
        w.bullet = bullet.AddComponent<Rigidbody2D>();
        var bulletCollider = bullet.AddComponent<Collider2D>();
        bulletCollider.radius = 0.1f;
        bulletCollider.isTrigger = true;
        bullet.AddComponent<Bullet>().damage = 10;

        // Within one object, Scene.Step sends each message in the order the components were added.
        // So PlayerMovement gets FixedUpdate and Update before AnimationHandler, Overheat,
        // PlayerShoot and PlayerHealth.
        var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        w.player = player.AddComponent<Rigidbody2D>();
        w.animator = player.AddComponent<Animator>();
        w.animator.length = 0.5f;
        w.movement = player.AddComponent<PlayerMovement>();
        var anims = player.AddComponent<AnimationHandler>();
        w.overheat = player.AddComponent<Overheat>();
        var shoot = player.AddComponent<PlayerShoot>();
        w.health = player.AddComponent<PlayerHealth>();
        // The hitbox child has no Rigidbody2D of its own, so its circle belongs to the player's
        // body. Overlaps with the player's own colliders are skipped, and contacts are broadcast
        // to both the hitbox and the player object.
        var hitbox = new GameObject("Hitbox") { tag = player.tag, layer = player.layer };
        hitbox.transform.parent = player.transform;
        w.hitbox = hitbox.AddComponent<Collider2D>();
        w.hitbox.radius = 0.4f;
        var gun = new GameObject("Gun");
        gun.transform.parent = player.transform;
        gun.AddComponent<GunController>().anims = anims;
        w.gun = gun.transform;
        // The four player scripts share one PlayerData instance, so a value changed on it at
        // runtime is seen by all of them.
        w.movement.Data = w.overheat.Data = shoot.Data = w.health.Data = w.playerData;
        w.movement.hitbox = w.hitbox;
        w.movement.aimGO = gun;
        anims.i = shoot.mov = w.movement;
        w.overheat.heatBar = w.heatBar;
        shoot.bullet = w.bullet;
        shoot.ammoText = w.ammo.GetComponent<ScoreText>();
        shoot.reloadBar = w.reloadBar;
        w.health.healthBar = w.healthBar;

        // Clone copies every field of the controller. Each enemy therefore starts with enemyHealth
        // and refers to the same EnemyData and bullet prefab.
        var enemy = Scene.Prefab(new GameObject("Enemy") { tag = "Enemy", layer = LayerMask.NameToLayer("Enemy") });
        // With drag 4 and a 0.02 s step, each physics step divides the enemy's velocity by 1.08.
        enemy.AddComponent<Rigidbody2D>().drag = 4;
        enemy.AddComponent<Collider2D>();
        enemy.AddComponent<Seeker>();
        enemy.AddComponent<Animator>().length = 0.5f;
        var controller = enemy.AddComponent<EnemyContoller>();
        controller.Data = w.enemyData;
        controller.bullet = w.bullet;
        controller.health = w.enemyData.enemyHealth;
        new GameObject("Enemy Assets").AddComponent<EnemyAssets>().Basic = enemy;
        w.enemySystem = new GameObject("Enemy System").AddComponent<EnemySystem>();
        w.enemySystem.player = w.player;
        w.enemySystem.spawnPoints = new[] { Point("Spawn North", 0, 9), Point("Spawn South", 0, -10) };
        // Thirteen bodiless circles run from x = -3 to 3 in steps of 0.5, at y = -5. The steps are
        // exact in binary, so 3 is reached. Each has the default radius of 0.5, and on the Terrain
        // layer they block cells of the pathfinding grid.
        for (var x = -3f; x <= 3f; x += 0.5f)
            Point("Wall", x, -5, LayerMask.NameToLayer("Terrain")).gameObject.AddComponent<Collider2D>();
        return w;
    }

    static T Load<T>() where T : ScriptableObject
    {
        // Reads data/<type name>.json beside the executable, for example data/EnemyData.json.
        // IncludeFields lets System.Text.Json fill public fields, which it skips by default.
        var json = File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "data", typeof(T).Name + ".json"));
        var asset = JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        // Sending OnValidate by name runs the asset's validation if its type declares that method;
        // otherwise Send finds no method and does nothing.
        Scene.Send(asset, "OnValidate");
        return asset;
    }

    static HealthBar Bar(string name, Color empty, Color full)
    {
        var bar = new GameObject(name).AddComponent<HealthBar>();
        bar.slider = bar.gameObject.AddComponent<Slider>();
        bar.fill = bar.gameObject.AddComponent<Image>();
        bar.gradient = new Gradient { from = empty, to = full };
        return bar;
    }

    static Transform Point(string name, float x, float y, int layer = 0)
    {
        var point = new GameObject(name) { layer = layer };
        point.transform.position = new Vector3(x, y, 0);
        return point.transform;
    }

    /// <summary>
    /// enemyList may still be null before the enemy system has set it, hence the empty fallback.
    /// Bullets are counted only among scene objects, so the prefab held outside the scene is not
    /// included.
    /// </summary>
    public string State() =>
        $"t={Time.time:0.00} pos={player.position} vel={player.velocity} anim={animator.state}" +
        $" facing={(player.transform.localScale.x > 0 ? "right" : "left")} gun={gun.eulerAngles.z:0.#}" +
        $" heat={overheat.Heat:0.#} overheat={overheat.IsOverheat} ammo={ammo.text}" +
        $" reload={(reloadBar.gameObject.activeSelf ? "shown" : "hidden")} {reloadBar.slider.value:0.##}" +
        $" health={health.health:0.#} bar={healthBar.slider.value:0.#} {healthBar.fill.color}" +
        $" amp={noise.m_AmplitudeGain:0.##} vignette={vignette.intensity.value:0.###}" +
        $" bullets={Scene.objects.Count(o => o.GetComponent<Bullet>() != null)}" +
        $" enemies=[{string.Join("; ", (enemySystem.enemyList ?? new()).Select(e => $"{e.GetComponent<Rigidbody2D>().position} {e.health:0.#}"))}]";
}
