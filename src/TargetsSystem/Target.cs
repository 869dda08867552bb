/*
 * Pairs a target kind with its details, which TargetCollector replaces with a concrete target.
 */
using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
using System;

namespace PoolPartyPanic.Assets.Scripts.TargetsSystem
{
  [Serializable]
  public class Target
  {
    public TargetType TargetType;
    public BaseTarget TargetDetails;
  }
}
