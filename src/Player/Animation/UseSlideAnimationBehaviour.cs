/*
 * Animator state behaviour that fetches the Player on the animated object when its state is
 * entered; its coroutine moves the player's mesh offset vertically over ten frames.
 */
using System.Collections;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.Animation
{
    public class UseSlideAnimationBehaviour : StateMachineBehaviour
    {
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var player = animator.GetComponent<Player>();

            if (player != null)
            {
            }
        }

        IEnumerator goback(Player player)
        {
            var i = 10;
            while (i > 0)
            {
                // i / 5 is integer division, so i = 10 gives y = -2, i = 5 to 9 give -1 and i = 1
                // to 4 give 0.
                player.MeshOffsetTransform.localPosition = new Vector3(0.0f, -(i / 5), 0.0f);
                yield return new WaitForEndOfFrame();
                i--;
            }
        }
    }
}
