/*
 * Base class for player tools: Start caches the manager's player and this object's audio and
 * animator, and each subclass defines Use.
 */
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Player;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace PoolPartyPanic.Assets.Scripts.Player.PlayerActionTools
{
	public abstract class AbstractPlayerActionTool : MonoBehaviour
	{
		protected AudioSource AudioSource { get; private set; }
		public PoolPartyPanic.Assets.Scripts.Player.Player Player { get; set; }
		public Animator Animator { get; set; }

		/// <summary>
		/// Until Start runs, these properties are unset; missing components stay null.
		/// </summary>
		void Start()
		{
			Player = MonoSingleton<GameManager>.Instance.Player;
			AudioSource = GetComponent<AudioSource>();
			Animator = gameObject.GetComponent<Animator>();
		}

		public abstract void Use();
	}
}
