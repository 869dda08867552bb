/*
 * Makes a guest chase the player by pointing its NavMesh agent at the player's position every half
 * second, for the number of seconds set in the scene's guest config. If no player was passed in,
 * it tries the GameManager's player and then a scene search, and it gives up with a warning if
 * neither finds one. When the player is in the pool or the time runs out, it waits until the agent
 * is enabled and reports WalkingState to the state controller as the next state.
 */
using System.Collections;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Guest.State.States
{
    public class FollowPlayerState : IGuestState
    {
        private Player.Player _player;

        public FollowPlayerState(Player.Player player)
        {
            _player = player;
        }

        public IEnumerator Perform(Guest guest)
        {
            if (_player == null)
            {
                Log.Warn(Log.Regards.Development, "Player was null when tried to whistle, Atempting to retrieve player");
                // The GameManager's player is tried first, and the costlier FindObjectOfType
                // search runs only when that is null.
                _player = MonoSingleton<GameManager>.Instance.Player != null ? MonoSingleton<GameManager>.Instance.Player : _player = Object.FindObjectOfType<Player.Player>();

                if (_player == null)
                {
                    Log.Warn(Log.Regards.Design, "Player is still null! Is it in the scene?");
                    yield break;
                }
            }

            // The time limit is checked after each half-second wait. With SecondsToFollowPlayer =
            // 3, the destination is updated at 0.5, 1.0, 1.5, 2.0 and 2.5 seconds, and the state
            // ends at 3.0 because 3 > 3 is false.
            var startTime = Time.time;
            var stateRunning = true;
            while (stateRunning)
            {
                yield return new WaitForSeconds(0.5f);

                //stop the state after x seconds
                if (startTime + MonoSingleton<SceneManager>.Instance.CurrentSceneInfo.GuestConfig.States.SecondsToFollowPlayer > Time.time)
                {
                    if (_player == null)
                    {
                        continue;
                    }

                    // The destination is set only while the agent is enabled, because
                    // KnockBackState turns the agent off while the guest flies.
                    if (!_player.Interactions.PlayerIsInPool && guest.Agent.enabled)
                    {
                        guest.Agent.SetDestination(_player.transform.position);
                    }
                    else
                    {
                        // Waiting here means the controller is not told until a disabled agent has
                        // been re-enabled.
                        yield return new WaitUntil(() => guest.Agent.enabled);
                        guest.StateController.StateFinished(this, new WalkingState());
                    }
                }
                else
                {
                    stateRunning = false;
                    yield return new WaitUntil(() => guest.Agent.enabled);
                    guest.StateController.StateFinished(this, new WalkingState());
                }
            }
        }

        public GuestStates GetState()
        {
            return GuestStates.Followplayer;
        }
    }
}
