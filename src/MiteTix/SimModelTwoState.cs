/*
 * Drives an animated two-state model whose Animator moves between states A and B through the
 * transitions AB and BA. A hit in A sets the bool parameter true and enters AB, a hit in B sets it
 * false and enters BA, and both put the access state into Action. LateUpdate polls the animator's
 * layer 0 and, when it reaches B or A, commits that state and a ready access state to the parent
 * SimPart. The tracked state is stored as an Animator hash of the configured names, and modelState
 * maps it back to them.
 */
using System;
using UnityEngine;

namespace MiteTix
{
	[RequireComponent(typeof(Animator))]
	public class SimModelTwoState : MonoBehaviour, ISimModel, ISimModelCollider
	{
		/// <summary>
		/// The A and B names are compared with the animator's current state in LateUpdate; the AB
		/// and BA names serve only as labels and hashes.
		/// </summary>
		[SerializeField]
		private string _stateA = "Close";
		[SerializeField]
		private string _stateAB = "Opening";
		[SerializeField]
		private string _stateB = "Open";
		[SerializeField]
		private string _stateBA = "Closing";

		/// <summary>
		/// Name of the Animator bool parameter that OpenDoor sets true and CloseDoor sets false.
		/// </summary>
		[SerializeField]
		private string _animationProperty = "Open";

		private int _stateAHash;
		private int _stateABHash;
		private int _stateBHash;
		private int _stateBAHash;

		private SimPart _parent;

		/// <summary>
		/// Holds one of the four state hashes computed in Start.
		/// </summary>
		private int _state;
		private SimPart.AccessState _accessState;

		private Animator _animator;
		private MeshRenderer _meshRenderer;

		/// <summary>
		/// Hits during AB or BA are ignored.
		/// </summary>
		public void HitCollider()
		{
			if (_state == _stateAHash)
			{
				OpenDoor();
			}
			else if (_state == _stateBHash)
			{
				CloseDoor();
			}
		}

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
				return SimPart.FlowModel.StateMachine;
			}
		}

		public SimPart.AccessState accessState
		{
			get
			{
				return _accessState;
			}
		}

		/// <summary>
		/// Returns "Unknown" when _state matches none of the hashes.
		/// </summary>
		public string modelState
		{
			get
			{
				if (_state == _stateAHash)
				{
					return _stateA;
				}
				else if (_state == _stateABHash)
				{
					return _stateAB;
				}
				else if (_state == _stateBHash)
				{
					return _stateB;
				}
				else if (_state == _stateBAHash)
				{
					return _stateBA;
				}

				return "Unknown";
			}
		}

		/// <summary>
		/// True only in state A, and false in B and in either transition.
		/// </summary>
		public bool IsExists()
		{
			return _state == _stateAHash;
		}

		public bool IsUnlinkAction()
		{
			return true;
		}

		public void UpdateAccessState()
		{
			_accessState = _parent.accessState;
			UpdateView();
		}

		/// <summary>
		/// Not supported for this model; it only logs an error.
		/// </summary>
		public void Assembly()
		{
			Debug.LogError("Unimplemented!");
		}

		/// <summary>
		/// Stores the access state and refreshes the collider without touching the animator or
		/// _state.
		/// </summary>
		public void Link(SimPart.AccessState state)
		{
			_accessState = state;
			UpdateView();
		}

		public void Unlink()
		{
			_accessState = SimPart.AccessState.Unlock;
			UpdateView();
		}

		private void Awake()
		{
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		/// <summary>
		/// Hashes are computed before _state is set. The model always starts in A, whatever state
		/// the animator is actually in.
		/// </summary>
		private void Start()
		{
			_stateAHash = Animator.StringToHash(_stateA);
			_stateABHash = Animator.StringToHash(_stateAB);
			_stateBHash = Animator.StringToHash(_stateB);
			_stateBAHash = Animator.StringToHash(_stateBA);

			_parent = GetComponentInParent<SimPart>();
			_animator = GetComponent<Animator>();

			_accessState = _parent.accessState;
			_state = _stateAHash;
			_parent.UpdateModelStateFromModel();

			UpdateView();
		}

		/// <summary>
		/// After OpenDoor, _state is AB; once the animator's current state is B, _state becomes B
		/// and the access state becomes ReadyToActionOrUnlock. Closing works the same way, ending
		/// in A with ReadyToActionOrLock.
		/// </summary>
		private void LateUpdate()
		{
			AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);

			if (_state == _stateABHash && stateInfo.IsName(_stateB))
			{
				SetState(_stateBHash);
				_accessState = SimPart.AccessState.ReadyToActionOrUnlock;
				_parent.UpdateAccessStateFromModel();
			}

			if (_state == _stateBAHash && stateInfo.IsName(_stateA))
			{
				SetState(_stateAHash);
				_accessState = SimPart.AccessState.ReadyToActionOrLock;
				_parent.UpdateAccessStateFromModel();
			}
		}

		/// <summary>
		/// The parent is notified only on a real change, so repeating the same hash does not notify
		/// it again.
		/// </summary>
		private void SetState(int state)
		{
			if (_state != state)
			{
				_state = state;
				_parent.UpdateModelStateFromModel();
			}
		}

		/// <summary>
		/// The mesh shows whenever the parent is active; the collider is enabled only in the two
		/// ready states.
		/// </summary>
		private void UpdateView()
		{
			if (!_parent.isActive)
			{
				_meshRenderer.enabled = false;
				SetActiveCollider(false);
				return;
			}

			_meshRenderer.enabled = true;

			switch (_accessState)
			{
				case SimPart.AccessState.Lock:
					SetActiveCollider(false);
				break;

				case SimPart.AccessState.ReadyToActionOrLock:
					SetActiveCollider(true);
				break;

				case SimPart.AccessState.Action:
					SetActiveCollider(false);
				break;

				case SimPart.AccessState.ReadyToActionOrUnlock:
					SetActiveCollider(true);
				break;

				case SimPart.AccessState.Unlock:
					SetActiveCollider(false);
				break;

				default:
					Debug.LogError("Unknown access state!");
				break;
			}
		}

		/// <summary>
		/// Action holds until LateUpdate sees the animator reach B.
		/// </summary>
		private void OpenDoor()
		{
			_animator.SetBool(_animationProperty, true);
			SetState(_stateABHash);
			_accessState = SimPart.AccessState.Action;
			_parent.UpdateAccessStateFromModel();
		}

		private void CloseDoor()
		{
			_animator.SetBool(_animationProperty, false);
			SetState(_stateBAHash);
			_accessState = SimPart.AccessState.Action;
			_parent.UpdateAccessStateFromModel();
		}

		/// <summary>
		/// Handles both 3D and 2D colliders, and either may be absent.
		/// </summary>
		private void SetActiveCollider(bool active)
		{
			Collider collider = GetComponent<Collider>();
			Collider2D collider2d = GetComponent<Collider2D>();

			if (collider)
			{
				collider.enabled = active;
			}

			if (collider2d)
			{
				collider2d.enabled = active;
			}
		}

		GameObject ISimModel.gameObject
		{
			get { return gameObject; }
		}
	}
}
