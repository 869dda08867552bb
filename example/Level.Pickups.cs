using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Bucket;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Extinguisher;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Soaker.Particle;
using PoolPartyPanic.Assets.Scripts.Level.Pickupable.Sunscreen;
using UnityEngine;

/// <summary>
/// The pickups, one of each, as their prefabs hold them: a box collider on the Pickupable layer
/// (for the mouse), a trigger capsule the player walks into, a kinematic Rigidbody, the children
/// the scripts read and last the AuraIndicator with its halo. The player prefab's animations
/// already send OnPlayerPickedUp ("PickUp") and ShootPickup ("isShooting", "doEmptyBucket").
/// </summary>
public static partial class Level
{
    /// <summary>The bucket: its mesh, then the ice (the second child, hidden once emptied).</summary>
    public static IceBucket IceBucketAt(Vector3 position)
    {
        var go = PickupObject("IceBucket", position);
        PickupMesh("Bucket", go.transform);
        PickupMesh("Ice", go.transform);
        var bucket = Finish<IceBucket>(go);
        bucket.SlowsPlayer = true;
        return bucket;
    }

    /// <summary>The extinguisher: its NozzleGrip sprays.</summary>
    public static Extinguisher ExtinguisherAt(Vector3 position)
    {
        var go = PickupObject("Extinguisher", position);
        PickupMesh("Vessel", go.transform);
        var hand = new Vector3(6.991f, 84.983f, 71.53f);
        Spray<ExtinguishParticleEmission>("NozzleGrip", go.transform, hand);
        var extinguisher = Finish<Extinguisher>(go);
        extinguisher.AttachedToPlayerRotation = hand;
        extinguisher.SlowsPlayer = true;
        return extinguisher;
    }

    /// <summary>A soaker, or one of its add-ons (tank, splash): the spray is its first child.</summary>
    public static T SoakerAt<T>(Vector3 position) where T : AbstractSoakerComponent
    {
        var go = PickupObject(typeof(T).Name, position);
        var hand = new Vector3(69.139f, -22.109f, -13.918f);
        Spray<DefaultSoakerEmission>("Spray", go.transform, hand);
        PickupMesh("Soaker", go.transform);
        var soaker = Finish<T>(go);
        soaker.AttachedToPlayerRotation = hand;
        return soaker;
    }

    public static SunscreenBottle SunscreenBottleAt(Vector3 position)
    {
        var go = PickupObject("SunscreenBottle", position);
        PickupMesh("Bottle", go.transform);
        return Finish<SunscreenBottle>(go);
    }

    private static GameObject PickupObject(string name, Vector3 position)
    {
        var go = new GameObject(name) { layer = LayerMask.NameToLayer("Pickupable") };
        go.SetActive(false);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.5f, 0);
        box.size = new Vector3(0.8f, 0.8f, 0.8f);
        var trigger = go.AddComponent<CapsuleCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 1, 0);
        trigger.radius = 0.8f;
        trigger.height = 2;
        go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    private static GameObject PickupPart(string name, Transform parent)
    {
        var part = new GameObject(name);
        part.transform.SetParent(parent, false);
        part.transform.localPosition = new Vector3(0, 0.5f, 0);
        return part;
    }

    private static void PickupMesh(string name, Transform parent)
    {
        PickupPart(name, parent).AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = name } };
    }

    /// <summary>The spray, turned so that with the item in the hand at that rotation it points where the player faces.</summary>
    private static void Spray<T>(string name, Transform parent, Vector3 handRotation) where T : MonoBehaviour
    {
        var part = PickupPart(name, parent);
        part.transform.localRotation = Quaternion.Inverse(Quaternion.Euler(handRotation));
        part.AddComponent<ParticleSystem>().playOnAwake = false;
        part.AddComponent<T>();
    }

    private static T Finish<T>(GameObject go) where T : AbstractPickupable
    {
        PickupPart("AuraIndicator", go.transform).AddComponent<Halo>();
        var pickup = go.AddComponent<T>();
        go.SetActive(true);
        return pickup;
    }

    static partial void ConfigurePickups(SceneConfig config)
    {
        config.PlayerConfig.PickUp = new AudioClip { name = "PickUp" };
        config.PlayerConfig.DropPickUp = new AudioClip { name = "Drop" };
    }

    static partial void AddPickups(SceneConfig config)
    {
        IceBucketAt(new Vector3(9, 0, 28));
        ExtinguisherAt(new Vector3(4, 0, -4));
        SoakerAt<SuperSoaker>(new Vector3(-4, 0, -4));
        SunscreenBottleAt(new Vector3(-2, 0, 14));
    }
}
