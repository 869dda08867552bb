using System.Collections.Generic;
using PoolPartyPanic.Assets.Scripts.Guest;
using PoolPartyPanic.Assets.Scripts.Level;
using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Manager;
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
        var mesh = Child("lifeguard_Mesh", root.transform, Vector3.zero);
        Child("Head", mesh.transform, new Vector3(0, 1.7f, 0));
        mesh.AddComponent<MeshRenderer>().sharedMaterials = new[] { Blank("Skin"), Blank("Sunscreen"), Blank("Suit") };
        var rays = new List<Transform>();
        foreach (var y in new[] { 0.5f, 1.1f, 1.7f }) rays.Add(Child("RaycastPoint", root.transform, new Vector3(0, y, 0)).transform);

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
        guest.FireParticleSystem = Particles("Fire", root.transform);
        guest.StunParticleSystem = Particles("Stun", root.transform);
        guest.SmokeLightParticleSystem = Particles("SmokeLight", root.transform);
        guest.SmokeHeavyParticleSystem = Particles("SmokeHeavy", root.transform);
        mesh.AddComponent<GuestMaterialUpdater>().Guest = guest;
        return root;
    }

    /// <summary>The level's GuestFactory with the guest prefab and its looks.</summary>
    public static GuestFactory Factory()
    {
        var factory = ScriptableObject.CreateInstance<GuestFactory>();
        factory.NakedGuest = GuestPrefab();
        foreach (var name in new[] { "Short", "Long" }) factory.Haircuts.Add(Look("Hair" + name));
        factory.Hats.Add(Look("Cap"));
        factory.Facialhair.Add(Look("Beard"));
        factory.Faces.Add(Look("Face"));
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
        foreach (var x in new[] { -15f, 15f }) Child("Spawnpoint", null, new Vector3(x, 0, -20)).AddComponent<Spawnpoint>();
        return manager;
    }

    private static GameObject Child(string name, Transform parent, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    private static Material Blank(string name) => new Material(Shader.Find("Standard")) { name = name };

    private static GameObject Look(string name)
    {
        var look = GameObject.CreatePrefab(name);
        look.AddComponent<MeshRenderer>().sharedMaterials = new[] { Blank(name) };
        return look;
    }

    private static ParticleSystem Particles(string name, Transform parent)
    {
        var particles = Child(name, parent, new Vector3(0, 1, 0)).AddComponent<ParticleSystem>();
        particles.playOnAwake = false;
        return particles;
    }

    static partial void ConfigureGuests(SceneConfig config)
    {
        Guests(config);
    }
}
