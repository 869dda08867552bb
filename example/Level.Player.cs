using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools;
using PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools;
using PoolPartyPanic.Assets.Scripts.UI.Hud;
using UnityEngine;

/// <summary>The player's part of the level: its prefab and tools, the ground, the countdown and PlayerStart.</summary>
public static partial class Level
{
    static partial void ConfigurePlayer(SceneConfig config)
    {
        SetUpPlayer(config.PlayerConfig);
    }

    static partial void AddPlayer(SceneConfig config)
    {
        StartPlayer(new Vector3(0, 0, 10), 3f);
        // The cursor rests in the middle of the screen, where the camera looks at the player.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    /// <summary>What the level's PlayerConfig holds for the player: its prefab, default tools and cursor sprites.</summary>
    public static void SetUpPlayer(PlayerConfig config)
    {
        config.PlayerPrefab = PlayerPrefab();

        var towel = GameObject.CreatePrefab("Towel");
        towel.AddComponent<AudioSource>().clip = new AudioClip();
        towel.AddComponent<Animator>();
        towel.AddComponent<Towel>();
        config.DefaultActionToolPrefab = towel;

        // The whistle's collider marks the player for the mouse-only scheme's click.
        var whistle = GameObject.CreatePrefab("Whistle");
        whistle.layer = LayerMask.NameToLayer("Whistle");
        var mark = whistle.AddComponent<SphereCollider>();
        mark.isTrigger = true;
        mark.radius = 0.6f;
        whistle.AddComponent<AudioSource>().clip = new AudioClip();
        whistle.AddComponent<Whistle>();
        config.DefaultAlarmToolPrefab = whistle;

        var mouse = config.MouseConfig;
        mouse.WistleSprite = new Texture2D(32, 32) { name = "Whistle cursor" };
        mouse.TowelSprite = new Texture2D(32, 32) { name = "Towel cursor" };
        mouse.WalkSprite = new Texture2D(32, 32) { name = "Walk cursor" };
        mouse.IceSprite = new Texture2D(32, 32) { name = "Ice cursor" };
        mouse.ExtinguisherSprite = new Texture2D(32, 32) { name = "Extinguisher cursor" };
        mouse.SuperSoakerSprite = new Texture2D(32, 32) { name = "Soaker cursor" };
        mouse.ParasolSprite = new Texture2D(32, 32) { name = "Parasol cursor" };
        mouse.SunscreenSprite = new Texture2D(32, 32) { name = "Sunscreen cursor" };
        mouse.ActionToolRadius = 4f;
    }

    /// <summary>
    /// The player prefab: tag and layer Player, a capsule, its Body and hands, and the animation
    /// events its animations hold for the player's actions.
    /// </summary>
    public static GameObject PlayerPrefab()
    {
        var prefab = GameObject.CreatePrefab("Player");
        prefab.tag = "Player";
        prefab.layer = LayerMask.NameToLayer("Player");
        var body = new GameObject("Body");
        body.transform.SetParent(prefab.transform);
        body.transform.localPosition = new Vector3(0, 1, 0);
        foreach (var (hand, x) in new[] { ("LeftHand", -0.4f), ("RightHand", 0.4f) })
        {
            var go = new GameObject(hand);
            go.transform.SetParent(body.transform);
            go.transform.localPosition = new Vector3(x, 0.2f, 0.3f);
        }
        prefab.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        var animator = prefab.AddComponent<Animator>();
        animator.AddEvent("doSlap", "DoTowelSlap");
        animator.AddEvent("doWhistle", "OnPlayerWhistle");
        animator.AddEvent("PickUp", "OnPlayerPickedUp");
        animator.AddEvent("isShooting", "ShootPickup");
        animator.AddEvent("doEmptyBucket", "ShootPickup");
        animator.AddEvent("doRub", "OnPlayerInsmeren");
        prefab.AddComponent<Player>();
        return prefab;
    }

    /// <summary>
    /// The ground (layer Ground), the countdown on the main camera and the PlayerStart that makes
    /// the player at the given point.
    /// </summary>
    public static PlayerStart StartPlayer(Vector3 at, float countdownSeconds)
    {
        var ground = new GameObject("Ground") { tag = "Grass", layer = LayerMask.NameToLayer("Ground") };
        var box = ground.AddComponent<BoxCollider>();
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(200, 1, 200);

        if (MainCamera == null)
            MainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        MainCamera.gameObject.AddComponent<CountdownTimer>().Seconds = countdownSeconds;

        var start = new GameObject("PlayerStart").AddComponent<PlayerStart>();
        start.transform.position = at;
        return start;
    }
}
