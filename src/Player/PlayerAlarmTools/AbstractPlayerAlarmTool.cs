/*
 * Base for alarm tools: Start takes the player from GameManager and an AudioSource from the same
 * object if it has one, and subclasses implement starting and stopping the alarm.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerAlarmTools
{
    public abstract class AbstractPlayerAlarmTool : MonoBehaviour
    {
        protected AudioSource AudioSource { get; private set; }

        public Player Player { get; set; }

        void Start()
        {
            Player = GameManager.Instance.Player;

            // AudioSource stays null when the object has none, so subclasses check it before
            // playing.
            if (GetComponent<AudioSource>() != null)
                AudioSource = GetComponent<AudioSource>();
        }

        public abstract void Use();

        public abstract void Stop();
    }

}
