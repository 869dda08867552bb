using PoolPartyPanic.Assets.Scripts.Level.Config;
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Pool = PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool.Pool;

/// <summary>
/// Heat, water, shade and fire: the AshPrefab and the heat speeds of a short day, the pool, a roof
/// that gives shade and a parasol on each sunbed.
/// </summary>
public static partial class Level
{
    /// <summary>The pool's water: a trigger on the Ground layer tagged Pool, its surface at y 0.3.</summary>
    public static Pool PoolWater(Vector3 position, Vector3 size)
    {
        var water = new GameObject("Pool") { tag = "Pool", layer = LayerMask.NameToLayer("Ground") };
        water.transform.position = position;
        var trigger = water.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 0.3f - size.y / 2, 0);
        trigger.size = size;
        return water.AddComponent<Pool>();
    }

    /// <summary>A flat roof (Default layer): the sun's rays to what is under it hit the roof first.</summary>
    public static GameObject Roof(Vector3 position, Vector3 size)
    {
        var roof = new GameObject("Roof");
        roof.transform.position = position;
        roof.AddComponent<BoxCollider>().size = size;
        return roof;
    }

    /// <summary>What is left of a burned guest.</summary>
    public static GameObject AshPrefab()
    {
        var ash = GameObject.CreatePrefab("Ash");
        ash.AddComponent<MeshRenderer>().sharedMaterials = new[] { PlaceholderMaterial("Ash") };
        return ash;
    }

    /// <summary>
    /// A parasol at the foot of the sunbed, set as its Parasol: a trigger on the Interactable layer
    /// for the player, and a canopy over the sunbed (Default layer, so it shades) that its
    /// "SwapMesh" animation shows when it opens and hides when it closes.
    /// </summary>
    public static Parasol ParasolOver(Sunbed sunbed)
    {
        var go = Placed("Parasol", sunbed.transform, new Vector3(0, 0, -1.6f));
        go.layer = LayerMask.NameToLayer("Interactable");
        var trigger = go.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 0.5f, 0);
        trigger.size = new Vector3(1.2f, 1, 1.2f);
        // Over the sunbed, moved toward the sun so that its shade falls on the bed.
        var canopy = Placed("Canopy", go.transform, new Vector3(-0.6f, 2.6f, 2.2f));
        canopy.AddComponent<BoxCollider>().size = new Vector3(3, 0.1f, 3);
        canopy.SetActive(false);
        var animator = go.AddComponent<Animator>();
        animator.AddEvent("SwapMesh", "SwapMesh");
        go.AddComponent<MeshSwap>().Opened = canopy;
        var parasol = go.AddComponent<Parasol>();
        parasol.Animator = animator;
        parasol.AudioSource = go.AddComponent<AudioSource>();
        parasol.OpeningSound = new AudioClip { name = "ParasolOpens" };
        parasol.ClosingSound = new AudioClip { name = "ParasolCloses" };
        sunbed.Parasol = parasol;
        return parasol;
    }

    /// <summary>Stand-in for the parasol's animation clip: "SwapMesh" swaps the closed and the opened mesh.</summary>
    public class MeshSwap : MonoBehaviour
    {
        public GameObject Opened;

        private void SwapMesh() => Opened.SetActive(!Opened.activeSelf);
    }

    static partial void ConfigureHeat(SceneConfig config)
    {
        var temperature = config.GuestConfig.TemperatureConfig;
        temperature.AshPrefab = AshPrefab();
        // A day of seconds: a guest in the sun catches fire after about 3 s and burns for 4 more.
        temperature.HeatIncreaseSpeed = 6f;
        temperature.SecondsTillFireKills = 4f;
    }

    static partial void AddHeat(SceneConfig config)
    {
        // At the slide's end and around a sample position the guests roam to.
        var pool = PoolWater(new Vector3(9, 0, 27), new Vector3(10, 2, 10));
        pool.HeatIncreaseSpeed = 1f;
        // A shelter by the first sample position.
        Roof(new Vector3(-2, 4, 12), new Vector3(6, 0.2f, 6));
        foreach (var sunbed in Object.FindObjectsOfType<Sunbed>()) ParasolOver(sunbed);

        var guests = MonoSingleton<GuestEventManager>.Instance;
        guests.GuestEnteredPoolEvent += (water, guest) => Tell("{0} gets into the pool at {1:F0} with heat {2:F0}", guest.name, water.Heatlevel, guest.HeatController.HeatLevel);
        guests.GuestCaughtFire += guest => Tell("{0} catches fire", guest.name);
        guests.GuestBurnedToCrispEvent += guest => Tell("{0} burns to ash", guest.name);
        guests.GuestGetsSatisfiedEvent += (guest, satisfaction) =>
        {
            if (satisfaction == config.GuestConfig.Satisfaction.GuestCooled) Tell("{0} cools down", guest.name);
        };
    }
}
