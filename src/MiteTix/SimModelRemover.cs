/*
 * Runs a removable part that is either bound at its local origin or unbound at a serialized
 * offset, and that a collider hit takes out or puts back. HitCollider picks Take or Put from the
 * access state. Each starts a coroutine that sets Action, tweens the position with LeanTween,
 * waits, then commits the final access and bind state and notifies the parent SimPart. UpdateView
 * maps the parent's activity, the access state and the bind state onto the mesh renderer, the
 * collider and the highlight ghost flag. An optional SimModelStorage, set in the inspector or by a
 * SimModelMessage, is shown whenever the mesh is hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiteTix
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(Highlight))]
	public class SimModelRemover : MonoBehaviour, ISimModel, ISimModelCollider, IHandleMessage<SimModelMessage>
	{
		/// <summary>
		/// Bind keeps the part at local origin, Unbind at _unboundPosition; modelState reports the
		/// name of this value.
		/// </summary>
		public enum State
		{
			Bind,
			Unbind
		}

		/// <summary>
		/// Local offset the part moves to when taken out; Link and both coroutines use it.
		/// </summary>
		[SerializeField]
		private Vector3 _unboundPosition;
		[SerializeField]
		private SimModelStorage _modelStorage;

		private MeshRenderer _meshRenderer;
		private SimPart _parent;

		private State _state;
		private SimPart.AccessState _accessState;

		/// <summary>
		/// Holds the running take or put coroutine; it is cleared when that coroutine finishes.
		/// </summary>
		Coroutine _removeAction;
		Highlight _highlight;

		public void OnMessage(SimModelMessage message)
		{
			// Messages arrive through the shared bus, so only those whose target equals this
			// GameObject's name are handled.
			if (message.target != name)
			{
				return;
			}
	
			if (message.action == SimModelMessage.SimModelAction.BindStorage)
			{
				// Binding links the storage back to this model and refreshes the view, so the
				// storage's visibility matches the mesh at once.
				_modelStorage = message.entity.GetComponent<SimModelStorage>();
				_modelStorage.model = this;
				UpdateView();
			}
			
			else if (message.action == SimModelMessage.SimModelAction.UnbindStorage)
			{
				// Only the reference is dropped; the storage object keeps whatever active state it
				// last had.
				_modelStorage = null;
			}
			
			else
			{
				Debug.LogError("Dopisz baranku obsługę akcji!");
			}
		}

		/// <summary>
		/// ReadyToActionOrLock starts removal and ReadyToActionOrUnlock starts reinsertion; any
		/// other access state ignores the hit.
		/// </summary>
		public void HitCollider()
		{
			if (_accessState == SimPart.AccessState.ReadyToActionOrLock)
			{
				Take();
			}
			else if (_accessState == SimPart.AccessState.ReadyToActionOrUnlock)
			{
				Put();
			}
		}

		/// <summary>
		/// True for exactly the two access states in which UpdateView enables the collider while
		/// the parent is active.
		/// </summary>
		public bool IsActive()
		{
			return _accessState == SimPart.AccessState.ReadyToActionOrLock || _accessState == SimPart.AccessState.ReadyToActionOrUnlock;
		}

		public SimPart part
		{
			get
			{
				return _parent;
			}
		}

		public SimPart.FlowModel flowModel
		{
			get
			{
				return SimPart.FlowModel.Removable;
			}
		}

		public SimPart.AccessState accessState
		{
			get
			{
				return _accessState;
			}
		}

		public string modelState
		{
			get
			{
				return _state.ToString();
			}
		}

		public bool IsExists()
		{
			return _state == State.Bind;
		}

		public bool IsUnlinkAction()
		{
			return false;
		}

		/// <summary>
		/// Copies the parent's access state without changing the bind state or the position.
		/// </summary>
		public void UpdateAccessState()
		{
			_accessState = _parent.accessState;
			UpdateView();
		}

		public void Assembly()
		{
			_parent.Assembly(this);
		}

		/// <summary>
		/// Unlock yields Unbind at the unbound offset, and every other access state binds at
		/// origin. The parent is told only about the model state, since the access state came from
		/// the caller.
		/// </summary>
		public void Link(SimPart.AccessState state)
		{
			_accessState = state;
			_state = (state == SimPart.AccessState.Unlock) ? State.Unbind : State.Bind;

			transform.localPosition = (_state == State.Bind) ? Vector3.zero : GetUnboundPosition();

			UpdateView();
			_parent.UpdateModelStateFromModel();
		}

		/// <summary>
		/// The transform is not moved here; only state and view change, and the parent re-reads
		/// both access and model state.
		/// </summary>
		public void Unlink()
		{
			_accessState = SimPart.AccessState.Unlock;
			_state = State.Unbind;

			UpdateView();
			_parent.UpdateAccessStateFromModel();
			_parent.UpdateModelStateFromModel();
		}

		private void Awake()
		{
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		/// <summary>
		/// Needs a SimPart in the ancestors. The access state comes from the parent only when this
		/// is the parent's active model, otherwise Unlock. The bind state follows the parent's
		/// isActive.
		/// </summary>
		private void Start()
		{
			_parent = GetComponentInParent<SimPart>();
			_highlight = GetComponent<Highlight>();

			_accessState = _parent.activeModel.Equals(this) ? _parent.accessState : SimPart.AccessState.Unlock;
			_state = _parent.isActive ? State.Bind : State.Unbind;
			_parent.UpdateModelStateFromModel();
			
			Services.messageBus.Subscribe<SimModelMessage>(this);
			
			UpdateView();
			
			if (_modelStorage != null)
			{
				_modelStorage.model = this;
			}
		}

		private void OnDestroy()
		{
			Services.messageBus.Unsubscribe<SimModelMessage>(this);
		}
	
		/// <summary>
		/// With an inactive parent everything is hidden. In ReadyToActionOrUnlock the mesh and
		/// collider show with the ghost highlight whatever the bind state, so after a take the part
		/// reappears as a ghost at its unbound offset.
		/// </summary>
		private void UpdateView()
		{
			if (!_parent.isActive)
			{
				SetActiveMeshRenderer(false);
				SetActiveCollider(false);
				_highlight.isGhost = false;
				return;
			}

			switch (_accessState)
			{
				case SimPart.AccessState.Lock:
					// In Lock the mesh shows only while bound, and the collider stays off.
					if (_state == State.Bind)
					{
						SetActiveMeshRenderer(true);
						SetActiveCollider(false);
						_highlight.isGhost = false;
					}
					else
					{
						SetActiveMeshRenderer(false);
						SetActiveCollider(false);
						_highlight.isGhost = false;
					}
				break;

				case SimPart.AccessState.ReadyToActionOrLock:
					if (_state == State.Bind)
					{
						SetActiveMeshRenderer(true);
						SetActiveCollider(true);
						_highlight.isGhost = false;
					}
					else
					{
						SetActiveMeshRenderer(false);
						SetActiveCollider(false);
						_highlight.isGhost = false;
					}
				break;

				case SimPart.AccessState.Action:
					SetActiveMeshRenderer(true);
					SetActiveCollider(false);
					_highlight.isGhost = false;
				break;

				case SimPart.AccessState.ReadyToActionOrUnlock:
					SetActiveMeshRenderer(true);
					SetActiveCollider(true);
					_highlight.isGhost = true;
				break;

				case SimPart.AccessState.Unlock:
					SetActiveMeshRenderer(false);
					SetActiveCollider(false);
					_highlight.isGhost = false;
				break;

				default:
					Debug.LogError("Unknown access state!");
				break;
			}
		}

		private void Take()
		{
			if (_accessState != SimPart.AccessState.ReadyToActionOrLock)
			{
				return;
			}

			// A take or put still running is stopped first, so only one coroutine commits a final
			// state.
			if (_removeAction != null)
			{
				StopCoroutine(_removeAction);
			}

			_removeAction = StartCoroutine(PerformTake());
		}

		private Vector3 GetUnboundPosition()
		{
			return _unboundPosition;
		}

		/// <summary>
		/// Setting Action first turns off the collider, so hits are ignored during the move. The
		/// part snaps to origin, tweens to the offset over 0.5 s, then after a 1 s wait becomes
		/// Unlock and Unbind.
		/// </summary>
		private IEnumerator PerformTake()
		{
			_accessState = SimPart.AccessState.Action;
			UpdateView();
			_parent.UpdateAccessStateFromModel();

			transform.localPosition = Vector3.zero;

			LeanTween.moveLocal(gameObject, GetUnboundPosition(), 0.5f);
			yield return new WaitForSeconds(1f);

			_accessState = SimPart.AccessState.Unlock;
			_state = State.Unbind;
			UpdateView();
			_parent.UpdateAccessStateFromModel();
			_parent.UpdateModelStateFromModel();
			_removeAction = null;
		}

		private void Put()
		{
			if (_accessState != SimPart.AccessState.ReadyToActionOrUnlock)
			{
				return;
			}

			if (_removeAction != null)
			{
				StopCoroutine(_removeAction);
			}

			_removeAction = StartCoroutine(PerformPut());
		}

		/// <summary>
		/// Mirrors PerformTake: it snaps to the offset, tweens home, and ends Lock and Bind. The
		/// parent is notified of the model state before the access state.
		/// </summary>
		private IEnumerator PerformPut()
		{
			_accessState = SimPart.AccessState.Action;
			UpdateView();
			_parent.UpdateAccessStateFromModel();

			transform.localPosition = GetUnboundPosition();

			LeanTween.moveLocal(gameObject, Vector3.zero, 0.5f);
			yield return new WaitForSeconds(1f);

			_accessState = SimPart.AccessState.Lock;
			_state = State.Bind;
			UpdateView();
			_parent.UpdateModelStateFromModel();
			_parent.UpdateAccessStateFromModel();
			_removeAction = null;
		}

		/// <summary>
		/// While the parent is active the storage is shown as the inverse of the mesh; hiding the
		/// mesh after a take, for example, shows the storage object.
		/// </summary>
		private void SetActiveMeshRenderer(bool active)
		{
			_meshRenderer.enabled = active;

			if (_modelStorage != null && _parent.isActive)
			{
				_modelStorage.gameObject.SetActive(!_meshRenderer.enabled);
			}
		}

		private void SetActiveCollider(bool active)
		{
			// Looks up the Collider on every call.
			Collider collider = GetComponent<Collider>();
			collider.enabled = active;
		}

		GameObject ISimModel.gameObject
		{
			get { return gameObject; }
		}
	}
}
