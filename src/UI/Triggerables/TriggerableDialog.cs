using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.Triggerables
{
    /// <summary>
    /// A tutorial dialog. TutorialEventHandleManager pauses the game and activates it the first
    /// time its event happens; its button closes it again.
    /// </summary>
    public class TriggerableDialog : MonoBehaviour
    {
        /// <summary>
        /// Called by the dialog's button: hides the dialog and unpauses the game.
        /// </summary>
        public void CloseDialog()
        {
            gameObject.SetActive(false);
            MonoSingleton<GameManager>.Instance.Paused = false;
        }
    }
}
