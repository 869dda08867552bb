/*
 * Player component that owns the per-frame loop: Awake registers it with GameManager, reads
 * PlayerConfig from the scene and builds its camera, animator, state, input and interaction
 * helpers, each given this object. Update turns the player toward the ground point under the
 * mouse, then updates state, input, animation and camera in that order. Input reaches Move, which
 * accumulates a displacement that FixedUpdate applies and clears. Ending the level switches input
 * checking off.
 */
using PoolPartyPanic.Assets.Scripts.Level.Interactable;
using PoolPartyPanic.Assets.Scripts.Manager;
using PoolPartyPanic.Assets.Scripts.Manager.Event;
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;
using Time = UnityEngine.Time;


namespace PoolPartyPanic.Assets.Scripts.Player
{
    /// <summary>
    /// RequireComponent makes Unity add these when missing, so the GetComponent calls in Awake find
    /// them.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Rigidbody))]
    [RequireComponent(typeof(CapsuleCollider))]
    public class Player : MonoBehaviour, IInteractor
    {
        private PlayerConfig _config;
        private PlayerCamera _playerCamera;
        private PlayerAnimator _playerAnimator;

        /// <summary>
        /// Child transform holding the mesh, which the slide animation coroutine offsets
        /// vertically.
        /// </summary>
        public Transform MeshOffsetTransform;

        /// <summary>
        /// Displacement collected by Move since the last physics step, in local space.
        /// </summary>
        private Vector3 _playerMovement;
        private Rigidbody _rigidBody;

        public PlayerState PlayerState { get; private set; }
        public PlayerInteractionHandler Interactions { get; private set; }
        public PlayerInputController InputController { get; private set; }

        public Animator Animator { get; set; }

        private void Awake()
        {
            _rigidBody = GetComponent<Rigidbody>();
            Animator = GetComponent<Animator>();
            // Registered in Awake, so alarm tools that read GameManager.Instance.Player in their
            // Start find it once this has run.
            GameManager.Instance.Player = this;
            // Requires the scene info to be loaded, and must come before the camera is built with
            // the config.
            _config = SceneManager.Instance.CurrentSceneInfo.PlayerConfig;
            _playerCamera = new PlayerCamera(this, _config);
            _playerAnimator = new PlayerAnimator(this, Animator);
            PlayerState = new PlayerState(this);
            InputController = new PlayerInputController(this);
            Interactions = new PlayerInteractionHandler(this);
            GameTimeManager.Instance.OnLevelOverEvent += OnLevelOver;
        }

        void Start()
        {
            // Fired in Start, after the Awake calls of the objects loaded with the scene.
            PlayerEventManager.Instance.FirePlayerLoadedEvent(this);
            Log.Info(Log.Regards.Development, "The {0} has been created", this);
        }

        void OnLevelOver()
        {
            Log.Info(Log.Regards.Development, "The {0} has been Destroyed", this);
            // Only stops input polling; rotation, state, animation and camera keep updating.
            InputController.CheckInput = false;
        }

        private void Update()
        {
            // While paused nothing here runs, input included, so no movement accumulates.
            if (GameManager.Instance.Paused) return;

            if (!PlayerState.MouseRotationStopped)
            {
                Vector2 mousePos = Input.mousePosition;
                var mouseRay = Camera.main.ScreenPointToRay(mousePos);

                if (_config.DrawMouseDebugRays)
                    Debug.DrawRay(mouseRay.origin, mouseRay.direction * 100f, Color.red, 5f);


                RaycastHit hit;
                if (Physics.Raycast(mouseRay, out hit, 200f, LayerMask.GetMask("Ground")))
                {
                    // The target keeps the player's own height, so LookAt only turns it about the
                    // vertical axis.
                    Vector3 mousePosition = new Vector3(hit.point.x, transform.position.y, hit.point.z);

                    // Within 2 units of the player the facing is left unchanged.
                    if (Vector3.Distance(mousePosition, transform.position) > 2f)
                    {
                        transform.LookAt(mousePosition);
                    }

                    if (_config.DrawMouseDebugRays)
                        Debug.DrawRay(hit.point, Vector3.up * 1f, Color.red, 5f);
                }

            }

            // Input is read after the state update and before animation and camera, so each Move
            // this frame is scaled by this frame's deltaTime.
            PlayerState.Update();
            InputController.Update();
            _playerAnimator.Update();
            _playerCamera.Update();
        }

        void FixedUpdate()
        {
            // Move adds each frame's step, scaled by that frame's deltaTime, and their sum is
            // applied here once, so the speed does not depend on the frame rate.
            if (_playerMovement != Vector3.zero)
                transform.Translate(_playerMovement, Space.Self);

            // Extra gravity acceleration is added only while the player is neither grounded nor
            // above the pool.
            if (!PlayerState.IsGrounded && !PlayerState.IsAbovePool)
            {
                _rigidBody.AddForce(new Vector3(0f, Physics.gravity.y, 0f), ForceMode.Acceleration);
            }

            // Cleared after every physics step, so a step with no input moves nothing.
            _playerMovement = Vector3.zero;
        }

        public void Move(Vector3 axisMovement)
        {
            // While MovementStopped is set, the input is dropped rather than stored.
            if (!PlayerState.MovementStopped)
            {
                // Example: MovementSpeed 10, deltaTime 0.02 and z = 1 add 0.2 units along local
                // forward.
                var zAxisMovement = axisMovement.z * Interactions.MovementSpeed * Time.deltaTime;
                var xAxisMovement = axisMovement.x * Interactions.MovementSpeed * Time.deltaTime;
                _playerMovement += new Vector3(xAxisMovement, 0, zAxisMovement);

                // The event carries the total accumulated since the last physics step, not just
                // this call's step.
                PlayerEventManager.Instance.FirePlayerMovedEvent(this, _playerMovement);
            }
        }
       
        /// <summary>
        /// Uses the pickup only while one is held and the action key is still down.
        /// </summary>
        private void ShootPickup()
        {
            if (Interactions.IsHoldingPickUp() && Interactions.ActionKeyIsDown)
                Interactions.UsePickup();
        }

        private void DoTowelSlap()
        {
            Interactions.UseActionTool();
        }

        private void OnPlayerPickedUp()
        {
            Interactions.PlayerPickedUpPickup();
        }

        private void OnPlayerWhistle()
        {
            Interactions.PlayerUsedWhistle();
        }

        private void OnPlayerInsmeren()
        {
            Interactions.PlayerUsedCream();
        }
    }

}
