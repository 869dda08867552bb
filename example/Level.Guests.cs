using System;
using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Guest.State;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.level.samplePositions;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

/// <summary>
/// The guests' part of the level: the guest prefab and the factory's lists (as the assets hold
/// them, with blank placeholder materials), the guest manager, the entrance and the spawn points.
/// </summary>
public static partial class Level
{
    /// <summary>
    /// The guest prefab (GuestFactory.NakedGuest): Animator with the lay-down and stand-up
    /// animation events, Rigidbody, NavMeshAgent, a solid body and a trigger, tag Guest, the mesh
    /// child (also the mesh offset) with skin, sunscreen and suit materials, a Head, the shadow ray points, the particles.
    /// </summary>
    public static GameObject GuestPrefab()
    {
        var root = GameObject.CreatePrefab("NakedGuest");
        root.tag = "Guest";
        var mesh = Placed("lifeguard_Mesh", root.transform, Vector3.zero);
        Placed("Head", mesh.transform, new Vector3(0, 1.7f, 0));
        mesh.AddComponent<MeshRenderer>().sharedMaterials = new[] { PlaceholderMaterial("Skin"), PlaceholderMaterial("Sunscreen"), PlaceholderMaterial("Suit") };
        var rays = new List<Transform>();
        foreach (var y in new[] { 0.5f, 1.1f, 1.7f }) rays.Add(Placed("RaycastPoint", root.transform, new Vector3(0, y, 0)).transform);

        var animator = root.AddComponent<Animator>();
        animator.AddEvent("GaatLiggen", "LayedDown");
        animator.AddEvent("GaatStaan", "StoodUp");
        root.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        root.AddComponent<NavMeshAgent>();
        var body = root.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0, 1, 0);
        body.radius = 0.4f;
        var trigger = root.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 1, 0);
        trigger.radius = 1f;

        var guest = root.AddComponent<Guest>();
        guest.MeshOffsetTransform = mesh.transform;
        guest.RaycastHitTransforms = rays;
        guest.FireParticleSystem = GuestParticles("Fire", root.transform);
        guest.StunParticleSystem = GuestParticles("Stun", root.transform);
        guest.SmokeLightParticleSystem = GuestParticles("SmokeLight", root.transform);
        guest.SmokeHeavyParticleSystem = GuestParticles("SmokeHeavy", root.transform);
        mesh.AddComponent<GuestMaterialUpdater>().Guest = guest;
        return root;
    }

    /// <summary>The level's GuestFactory with the guest prefab and its looks.</summary>
    public static GuestFactory Factory()
    {
        var factory = ScriptableObject.CreateInstance<GuestFactory>();
        factory.NakedGuest = GuestPrefab();
        foreach (var name in new[] { "Short", "Long" }) factory.Haircuts.Add(LookPrefab("Hair" + name));
        factory.Hats.Add(LookPrefab("Cap"));
        factory.Facialhair.Add(LookPrefab("Beard"));
        factory.Faces.Add(LookPrefab("Face"));
        factory.HairColors.AddRange(new[] { Color.black, new Color(0.9f, 0.8f, 0.3f) });
        factory.SuitColors.AddRange(new[] { Color.red, Color.blue, Color.green });
        factory.HatColors.Add(Color.white);
        factory.SuitTextures.Add(new Texture2D(1, 1) { name = "Stripes" });
        return factory;
    }

    /// <summary>
    /// What a scene holds for guests, made while the level is still inactive (in Scene's
    /// configure): the ground, the GuestManager with the factory, the entrance on the level's
    /// GameObject (the gate at the level's origin, the park ahead along +z) and spawn points
    /// outside it.
    /// </summary>
    public static GuestManager Guests(SceneConfig config)
    {
        var ground = new GameObject("Ground").AddComponent<BoxCollider>();
        ground.center = new Vector3(0, -0.5f, 0);
        ground.size = new Vector3(200, 1, 200);
        var holder = new GameObject("GuestManager");
        holder.SetActive(false);
        var manager = holder.AddComponent<GuestManager>();
        manager.GuestFactory = Factory();
        holder.SetActive(true);
        config.gameObject.AddComponent<Entrance>();
        foreach (var x in new[] { -15f, 15f }) Placed("Spawnpoint", null, new Vector3(x, 0, -20)).AddComponent<Spawnpoint>();
        return manager;
    }

    private static GameObject Placed(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static Material PlaceholderMaterial(string name) => new Material(Shader.Find("Standard")) { name = name };

    private static GameObject LookPrefab(string name)
    {
        var look = GameObject.CreatePrefab(name);
        look.AddComponent<MeshRenderer>().sharedMaterials = new[] { PlaceholderMaterial(name) };
        return look;
    }

    private static ParticleSystem GuestParticles(string name, Transform parent)
    {
        var particles = Placed(name, parent, new Vector3(0, 1, 0)).AddComponent<ParticleSystem>();
        particles.playOnAwake = false;
        return particles;
    }

    /// <summary>A sunbed as the scene holds it: tag Chair, a trigger, two materials, the lie-down point.</summary>
    public static Sunbed SunbedAt(Vector3 position, float yaw)
    {
        var bed = new GameObject("Sunbed") { tag = "Chair" };
        bed.SetActive(false);
        bed.transform.position = position;
        bed.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Placed("GuestStartAnim", bed.transform, new Vector3(0, 0.3f, 0));
        bed.AddComponent<MeshRenderer>().sharedMaterials = new[] { PlaceholderMaterial("Frame"), PlaceholderMaterial("Cushion") };
        var trigger = bed.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 0.2f, 0);
        trigger.size = new Vector3(1, 0.4f, 2);
        var sunbed = bed.AddComponent<Sunbed>();
        sunbed.GuestStartAnimTransform = bed.transform.GetChild(0);
        bed.SetActive(true);
        return sunbed;
    }

    /// <summary>A slide: its top 3 units up, its end 6 units ahead.</summary>
    public static Slide SlideAt(Vector3 position)
    {
        var go = new GameObject("Slide");
        go.SetActive(false);
        go.transform.position = position;
        var slide = go.AddComponent<Slide>();
        slide.Top = Placed("Top", go.transform, new Vector3(0, 3, 0)).transform;
        slide.End = Placed("End", go.transform, new Vector3(0, 0, 6)).transform;
        go.SetActive(true);
        return slide;
    }

    /// <summary>The park's sample positions guests roam to, each with its range.</summary>
    public static SampleCenter SamplePositions(params Vector3[] points)
    {
        var center = new GameObject("SampleCenter").AddComponent<SampleCenter>();
        foreach (var point in points)
        {
            var sample = Placed("SamplePosition", center.transform, point).AddComponent<SamplePosition>();
            sample.MinimumRange = 1;
            sample.MaximumRange = 5;
        }
        return center;
    }

    static partial void ConfigureGuests(SceneConfig config)
    {
        Guests(config);
        config.SpawnerConfig.SpawningDelay = 1.5f;
        var states = config.GuestConfig.States;
        states.ChanceIdle = 15;
        states.ChanceUseSlide = 15;
        states.MinTimeIdle = states.MaxTimeIdle = 2;
        states.MaxTimeWander = 4;
        states.MinTimeSwim = states.MaxTimeSwim = 4;
        states.MinTimeChair = 2;
        states.MaxTimeChair = 4;
        states.SecondsAtGate = 1;
    }

    static partial void AddGuests(SceneConfig config)
    {
        foreach (var x in new[] { -8f, -6f, -4f }) SunbedAt(new Vector3(x, 0, 18), 0);
        SlideAt(new Vector3(10, 0, 16));
        config.GuestConfig.MovementConfig.SamplePoint = SamplePositions(new Vector3(0, 0, 15), new Vector3(-6, 0, 24), new Vector3(8, 0, 26));
        var events = MonoSingleton<GuestEventManager>.Instance;
        events.GuestJoinedQueueEvent += (guest, gate) => Tell("{0} joins the queue, place {1}", guest.name, gate.GuestsInLine.Count);
        events.GuestEntersParkEvent += (guest, gate) => Tell("{0} enters the park", guest.name);
        // Each new activity once: walking towards a spot and a state that restarts itself are left out.
        var last = new Dictionary<Guest, GuestStates>();
        events.GuestSwitchedStateEvent += (guest, state) =>
        {
            if (!guest.IsInPark || state == GuestStates.WalkingTowards || last.TryGetValue(guest, out var was) && was == state) return;
            last[guest] = state;
            Tell("{0} now {1}", guest.name, state);
        };
        events.GuestLayedDownEvent += guest => Tell("{0} lies down on a sunbed", guest.name);
        events.GuestStoodUpEvent += guest => Tell("{0} stands up", guest.name);
        MonoSingleton<GameTimeEventManager>.Instance.DayEndedEvent += () => Tell("the day ends: guests stop");
    }

    private static void Tell(string format, params object[] args)
    {
        Console.WriteLine("[{0,5:F1}s] {1}", Time.time, string.Format(format, args));
    }
}
