/*
 * Handles clicks on the 3D model of the simulation. A left press that is not over UI casts a ray
 * up to 10 units for an active ISimModelCollider. An accident part opens the summary as an
 * accident, a multitool part is hit at once, a wrong tool posts UseWrongTool and SuggestedTool,
 * and a matching tool starts a hold. LateUpdate then advances that hold through the WaitTimer
 * singleton and, when progress reaches 1, hits the collider and posts UseCorrectTool on the
 * message bus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MiteTix
{
	public class Player : MonoBehaviour
	{
		#region Public Methods
        // check for input
        public static bool GetInputButtonDown(int button)
        {
            return Input.GetMouseButtonDown(button);
        }

        public static bool GetInputButtonUp(int button)
        {
            return Input.GetMouseButtonUp(button);
        }

        public static bool GetInputButton(int button)
        {
            return Input.GetMouseButton(button);
        }
		#endregion


		#region MonoBehaviour callbacks
		#region SerializeField members
        // Preferences
        [SerializeField]
        private float _saveClickSize = 10.0f;
        // internal
        private float _waitTime = 2.5f;

		#endregion
        private static bool _touchDown = false;

        private Vector2 _hitDown;
        private bool _isHit;
        private float _progress;
        private Bounds _hitZone;
        private ISimModelCollider _hitPartCollider;

        private void Start()
        {
            _hitDown = Vector2.zero;
            _isHit = false;
            _hitZone = new Bounds();
            _hitZone.size = new Vector3(_saveClickSize, _saveClickSize, _saveClickSize);
        }

        // LateUpdate to udalos sie odpalic po updacie wsyzstkiego ui i innych
        private void LateUpdate()
        {
            // cancel on click
            if (GetInputButtonDown(0) && _isHit)
            {
                // Any new left press while a hold is running cancels it, and the same press still
                // reaches the raycast below, so it can start a new hold in this frame.
                _isHit = false;
                WaitTimer.instance.DismissTimer();
            }

            // runtime
            if (_isHit)
            {
                // Progress grows by deltaTime divided by waitTime: with 2.5 s and a 0.02 s frame
                // it adds 0.008, so it takes about 125 frames to reach 1, while with the multitool
                // selected it fills in 0.1 s.
                float waitTime = (SimController.instance.tool == "_multitool_")? 0.1f : _waitTime;
                _progress += Time.deltaTime * (1.0f / waitTime);

                WaitTimer.instance.progress = _progress;

                if (_progress >= 1.0f)
                {
                    WaitTimer.instance.DismissTimer();
                    // _isHit is cleared before HitCollider is called, so a finished hold is
                    // reported only once.
                    _isHit = false;
                    _hitPartCollider.HitCollider();

                    Services.messageBus.Post<PlayerMessage>( new PlayerMessage(
                        player: this,
                        action: PlayerMessage.PlayerAction.UseCorrectTool,
                        value: SimController.instance.tool
                    ));
                
                }


            }

            // Presses over UI are ignored only here, after the timer update, so a running hold
            // keeps progressing while the pointer is over UI.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            if (GetInputButtonDown(0))
            {
                Ray _r = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit _hit;
                if (Physics.Raycast(_r, out _hit, 10.0f))
                {
                    _hitPartCollider = _hit.transform.GetComponent<ISimModelCollider>();
                    if (_hitPartCollider == null)
                    {
                        return;
                    }

                    if (!_hitPartCollider.IsActive())
                    {
                        return;
                    }

                    SimPart _part = _hitPartCollider.part;

                    if (_part.isAccident)
                    {
                        UI.SummaryTaskControllerUIMessage message = new UI.SummaryTaskControllerUIMessage(
                            action: UI.SummaryTaskControllerUIMessage.Action.OpenAsAccident
                        );
                        Services.messageBus.Post<UI.SummaryTaskControllerUIMessage>(message);
                        return;
                    }

                    if (_part.workState != SimPart.WorkState.Assembly)
                    {
                        SimController.instance.SwitchAllToDisassembly();
                    }


                    // A multitool part completes at once without a timer, whatever tool is
                    // selected, and the posted value is the selected tool, not the part's.
                    if (_part.tool == "_multitool_")
                    {
                        _hitPartCollider.HitCollider();
                        Services.messageBus.Post<PlayerMessage>( new PlayerMessage(
                            player: this,
                            action: PlayerMessage.PlayerAction.UseCorrectTool,
                            value: SimController.instance.tool
                        ));

                    }
                    else if (_part.tool != SimController.instance.tool && SimController.instance.tool != "_multitool_")
                    {
                        // This is the wrong-tool case: the selected tool differs from the part's
                        // and is not the multitool. The selected tool is posted as UseWrongTool,
                        // then the part's own tool as SuggestedTool.
                        Services.messageBus.Post<PlayerMessage>( new PlayerMessage(
                            player: this,
                            action: PlayerMessage.PlayerAction.UseWrongTool,
                            value: SimController.instance.tool
                        ));
                        
                        Services.messageBus.Post<PlayerMessage>( new PlayerMessage(
                            player: this,
                            action: PlayerMessage.PlayerAction.SuggestedTool,
                            value: _part.tool
                        ));
                    }
                    else
                    {
                        // first hit!
                        _isHit = true;
                        // Reached when the selected tool matches the part's or is the multitool;
                        // the hold begins at the press position.
                        _hitDown = Input.mousePosition;
                        _progress = 0.0f;
                        _hitZone.center = _hitDown;

                        WaitTimer.instance.progress = _progress;
                        WaitTimer.instance.position = Input.mousePosition;
                        WaitTimer.instance.RunTimer(_waitTime);
                    }
                }
            }

        }

		#endregion


	}

}
