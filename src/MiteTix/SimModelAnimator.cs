/*
 * Drives a part's model through an Animator bool named "Open", toggling between Get and Put when
 * its collider is hit. It keeps its own copy of the parent SimPart's access state, which
 * UpdateAccessState refreshes and Link or Unlink override. After every change it repaints a green
 * or white highlight.
 */
using UnityEngine;

namespace MiteTix
{
    // A model with two states, Get and Put, shown by an Animator
    // Its animations have no transitions, so the part does not move smoothly
    [RequireComponent(typeof(Animator))]
    public class SimModelAnimator : MonoBehaviour, ISimModel, ISimModelCollider
    {
        public enum State
        {
            Get,
            Put
        }

        // Data Member
        [SerializeField]
        bool _isRemovable;

        // Adapters: ISimModel
        SimPart _parent;
        State _state;
        SimPart.AccessState _accessState;

        // Other State
        Animator _animator;

        // Use this for initialization
        void Start()
        {
            // Requires a SimPart on this object or an ancestor, since GetComponentInParent also
            // searches the object itself.
            _parent = GetComponentInParent<SimPart>();
            _animator = GetComponent<Animator>();

            _accessState = _parent.accessState;
            // Models start in Put, so IsExists reports them as present.
            _state = State.Put;
            UpdateView();
        }

        //// Messages
        public void HitCollider()
        {
            // ReadyToActionOrLock opens the model and ReadyToActionOrUnlock closes it; any other
            // access state ignores the hit.
            if (_accessState == SimPart.AccessState.ReadyToActionOrLock)
            {
                Get();
            }
            else if (_accessState == SimPart.AccessState.ReadyToActionOrUnlock)
            {
                Put();
            }
        }

        public bool IsActive()
        {
            // Active means one of the two ready states, the same states HitCollider responds to.
            return _accessState == SimPart.AccessState.ReadyToActionOrLock || _accessState == SimPart.AccessState.ReadyToActionOrUnlock;
        }


        //// ISimModel
        public SimPart part { get { return _parent; } }

        public SimPart.FlowModel flowModel { get { return SimPart.FlowModel.StateMachine; } }

        public SimPart.AccessState accessState { get { return _accessState; } }
        /// <summary>
        /// Yields "Get" or "Put" from the enum name, which is the text
        /// SimController.TryGetPartModelState reports.
        /// </summary>
        public string modelState { get { return _state.ToString(); } }
        GameObject ISimModel.gameObject { get { return base.gameObject; } }

        public bool IsExists()
        {
            return _state == State.Put;
        }


        public bool IsUnlinkAction()
        {
            return true;
        }


        //// When the parent's access state changes
        public void UpdateAccessState()
        {
            _accessState = _parent.accessState;
            UpdateView();
        }

        //// Assembly
        public void Assembly()
        {
            Debug.LogError("Unimplemented!");
        }

        //// Link and unlink
        public void Link(SimPart.AccessState state)
        {
            // Takes the given state directly instead of reading the parent's, until the next
            // UpdateAccessState call.
            _accessState = state;
            UpdateView();
        }

        public void Unlink()
        {
            _accessState = SimPart.AccessState.Unlock;
            UpdateView();
        }


        //// Send the state to the Animator
        void Get()
        {
            // The Animator controller must define a bool parameter called "Open".
            _animator.SetBool("Open", true);
            _state = State.Get;
            UpdateView();
        }

        void Put()
        {
            _animator.SetBool("Open", false);
            _state = State.Put;
            UpdateView();
        }


        ////// View
        void UpdateView()
        {
            // The highlight is green only when the model is ready to act: always in
            // ReadyToActionOrUnlock, and in ReadyToActionOrLock only while in Put. For example,
            // ReadyToActionOrLock in Get shows white.
            if (accessState == SimPart.AccessState.Lock)
            {
                if (_state == State.Put)
                {
                    SetBacklight(false);
                }
                else
                {
                    SetBacklight(false);
                }
            }
            else if (accessState == SimPart.AccessState.ReadyToActionOrLock)
            {
                if (_state == State.Put)
                {
                    SetBacklight(true);
                }
                else
                {
                    SetBacklight(false);
                }
            }
            else if (accessState == SimPart.AccessState.Action)
            {
                SetBacklight(false);
            }
            else if (accessState == SimPart.AccessState.ReadyToActionOrUnlock)
            {
                SetBacklight(true);
            }
            else if (accessState == SimPart.AccessState.Unlock)
            {
                SetBacklight(false);
            }
            else
            {
                Debug.LogError("Unknown access state!");
            }
        }

        void SetBacklight(bool active)
        {
            if (active)
            {
                // Reading .material gives this renderer its own material instance, so the tint
                // does not spread to other objects that share the material.
                GetComponent<MeshRenderer>().material.color = Color.green;
            }
            else
            {
                GetComponent<MeshRenderer>().material.color = Color.white;
            }
        }
    }
}
