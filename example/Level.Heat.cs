using PoolPartyPanic.Assets.Scripts.Level.Config;
using UnityEngine;
using Pool = PoolPartyPanic.Assets.Scripts.Level.Interactable.Pool.Pool;

/// <summary>
/// Heat, water, shade and fire.
/// </summary>
public static partial class Level
{
    /// <summary>The pool's water: a trigger on the Ground layer tagged Pool, its top at y = 0.3.</summary>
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
}
