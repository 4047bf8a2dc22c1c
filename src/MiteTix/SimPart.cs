/*
 * Tracks one machine part's access state (Lock through Unlock) and its work mode (Idle, Assembly,
 * Disassembly). The access state is derived from the states of two lists of other parts and from
 * whether the active model currently exists. A recalculation that changes the state, or that
 * follows a work-mode change, pushes the result to the active model and posts a
 * PartAccessStateChangeMessage. Any subscribed, active part that lists the sender as a dependency
 * then recalculates, so changes ripple through the dependency graph. Start must run first, since
 * it picks the active model that the other methods dereference.
 */
using UnityEngine;

namespace MiteTix
{
    public class SimPart : MonoBehaviour, IHandleMessage<PartAccessStateChangeMessage>
    {
        #region enums

        /// <summary>
        /// Lock is the first value, so a part whose state has never been recalculated holds Lock.
        /// </summary>
        public enum AccessState { Lock, ReadyToActionOrLock, Action, ReadyToActionOrUnlock, Unlock }

        public enum FlowModel { Static, Removable, StateMachine }

        public enum WorkState { Idle, Assembly, Disassembly }

        #endregion

        #region serialized

        /// <summary>
        /// Gates this part in Disassembly and in CanUnlock; inactive parts in this list are skipped
        /// by IsAccessDependState and IsAnyAccessDepend.
        /// </summary>
        [SerializeField]
        private SimPart[] _accessDepend;
        /// <summary>
        /// Checked in Assembly mode, CanAssembly and CanLock; unlike the access list, inactive
        /// parts here still count.
        /// </summary>
        [SerializeField]
        private SimPart[] _assemblyDepend;
        /// <summary>
        /// Start selects as active the child model whose GameObject has exactly this name; when
        /// empty, it takes the first model found.
        /// </summary>
        [SerializeField]
        private string _assemblyModelName;
        [SerializeField]
        private string _tool;
        /// <summary>
        /// Used as the sender on ChangeStateMessage; Start falls back to this GameObject's name
        /// when it is empty.
        /// </summary>
        [SerializeField]
        private string _sender;
        [SerializeField]
        private string _hintText;

        /// <summary>
        /// isAccident is true while this other part's model-state string equals
        /// _accidentAuthorState, and false when no author is set.
        /// </summary>
        [SerializeField]
        private SimPart _accidentAuthor;
        [SerializeField]
        private string _accidentAuthorState;

        #endregion

        #region private

        private bool _isActive;
        /// <summary>
        /// Set by Idle, Assembly and Disassembly, so the next UpdateAccessState refreshes the model
        /// and posts even when the computed state is unchanged.
        /// </summary>
        private bool _isDirty;     // Flaga do wymuszini update'u modeli
        /// <summary>
        /// Last state string taken from the active model; UpdateModelStateFromModel compares
        /// against it so it posts only on change.
        /// </summary>
        private string _modelState;

        private AccessState _accessState;

        /// <summary>
        /// Every ISimModel under this part, gathered once in Start.
        /// </summary>
        private ISimModel[] _models;
        private ISimModel _activeModel;

        private WorkState _workState;

        #endregion

        #region internal_properties

        /// <summary>
        /// The setter assigns without recalculating or posting, then has the active model refresh;
        /// SimpleStaticModel reads this value back and sets its colliders.
        /// </summary>
        public AccessState accessState { get { return _accessState; } set { _accessState = value; _activeModel.UpdateAccessState(); } }
        public bool isActive { get { return _isActive; } }
        public string tool { get { return _tool; } }
        public string hintText { get { return _hintText; } }
        public WorkState workState { get { return _workState; } }
        public ISimModel activeModel { get { return _activeModel; } }
        public string modelState { get { return _modelState; } }
        public bool isAccident
        {
            get
            {
                if (_accidentAuthor != null)
                {
                    return (_accidentAuthor._modelState == _accidentAuthorState);
                }

                return false;
            }
        }

        #endregion

        #region internal_methods

        /// <summary>
        /// Unlike Assembly and Disassembly, this posts no work-state message; it only forces a
        /// recalculation, which in Idle gives Lock when the model exists and Unlock otherwise.
        /// </summary>
        public void Idle()
        {
            _workState = WorkState.Idle;

            _isDirty = true;
            UpdateAccessState();
        }

        /// <summary>
        /// When a different model is passed, the old one is unlinked and the new one is linked as
        /// Unlock, and the forced recalculation then overwrites that with the computed state. The
        /// work-state message is posted on every call, even when already in Assembly.
        /// </summary>
        public void Assembly( ISimModel model )
        {
            if ( !_activeModel.Equals(model) )
            {
                _activeModel.Unlink();

                _activeModel = model;
                model.Link(AccessState.Unlock);
            }
            
            _workState = WorkState.Assembly;

            _isDirty = true;
            UpdateAccessState();

            PartWorkStateChangeMessage message = new PartWorkStateChangeMessage(this, _workState);
            Services.messageBus.Post(message);            
        }

        /// <summary>
        /// The guard stops repeated calls from recalculating or reposting; Start already sets
        /// Disassembly, so a first call right after Start does nothing.
        /// </summary>
        public void Disassembly()
        {
            if (_workState != WorkState.Disassembly)
            {
                _workState = WorkState.Disassembly;

                _isDirty = true;
                UpdateAccessState();

                PartWorkStateChangeMessage message = new PartWorkStateChangeMessage(this, _workState);
                Services.messageBus.Post(message);
            }
        }

        /// <summary>
        /// Only ReadyToActionOrUnlock and Unlock pass the first check. With no assembly
        /// dependencies the loop is empty, so both give true. Otherwise every dependency must be at
        /// Lock or ReadyToActionOrLock; for example, a single dependency at Unlock gives false.
        /// </summary>
        public bool CanAssembly()
        {
            // Stany zabroniające
            if (accessState == AccessState.Lock || accessState == AccessState.ReadyToActionOrLock || accessState == AccessState.Action)
            {
                return false;
            }

            // Stany dopuszczające
            if (_assemblyDepend.Length == 0 && accessState == AccessState.Unlock)
            {
                return true;
            }

            foreach (SimPart dependPart in _assemblyDepend)
            {
                if (dependPart.accessState != AccessState.Lock && dependPart.accessState != AccessState.ReadyToActionOrLock)
                {
                    return false;
                }
            }

            // Nie zabroniono
            return true;
        }

        /// <summary>
        /// Sprawdza czy część może zostać zablokowana
        /// </summary>
        public bool CanLock()
        {
            // With no assembly dependencies, the loop finds nothing and the result is true
            // whatever this part's state is; otherwise every dependency must be exactly Lock.
            if (_assemblyDepend.Length == 0 && accessState == AccessState.Unlock)
            {
                return true;
            }

            foreach (SimPart dependPart in _assemblyDepend)
            {
                if (dependPart.accessState != AccessState.Lock)
                {
                    return false;
                }
            }

            // Nie zabroniono
            return true;
        }

        /// <summary>
        /// Beyond the empty case, IsAccessDependState requires every active dependency to be
        /// Unlock; because inactive ones are skipped, a list holding only inactive parts also
        /// yields true.
        /// </summary>
        public bool CanUnlock()
        {
            // Część nie ma żadnych blokających składników
            if (_accessDepend.Length == 0)
            {
                return true;
            }

            // Część może zostać odblokowana jeżeli aktywny składnik blokujący jest odblokowany
            if (_accessDepend.Length > 0 && IsAccessDependState(AccessState.Unlock)) 
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pulls the active model's state string and posts ChangeStateMessage only when it differs,
        /// so repeated calls with the same state stay silent.
        /// </summary>
        public void UpdateModelStateFromModel()
        {
            string stateName = _activeModel.modelState;
            if ( _modelState != stateName )
            {
                _modelState = stateName;

                ChangeStateMessage message = new ChangeStateMessage(gameObject, _sender, _modelState);
                Services.messageBus.Post(message); 
            }
        }

        /// <summary>
        /// The reverse direction of UpdateAccessState: the model's access state is adopted and
        /// posted without calling back into the model.
        /// </summary>
        public void UpdateAccessStateFromModel()
        {
            if ( _activeModel.accessState != _accessState )
            {
                if (_workState == WorkState.Assembly && 
                    _activeModel.accessState == AccessState.Lock)
                {
                    // This runs before _accessState is overwritten, so anything it triggers on
                    // this part still sees the previous state.
                    SimController.instance.SwitchAllToDisassembly();
                }
                
                _accessState = _activeModel.accessState;
                PostAccessState();
            }
        }

        /// <summary>
        /// Recomputes the state from scratch. The local starts at Lock, which remains the result
        /// whenever no branch matches, such as assembly dependencies in mixed states.
        /// </summary>
        public void UpdateAccessState()
        {
            AccessState accessState = AccessState.Lock;

            if (_isActive)
            {
                if (_workState == WorkState.Assembly)
                {
                    // Without assembly dependencies, only active access dependencies matter: if
                    // any exist, they must all be Unlock, or the part stays Lock.
                    if (_assemblyDepend.Length == 0)
                    {
                        if (IsAnyAccessDepend())
                        {
                            if (IsAccessDependState(AccessState.Unlock))
                            {
                                // An existing model yields Lock and a missing one yields
                                // ReadyToActionOrUnlock; the same rule recurs in the branches
                                // below.
                                accessState = (_activeModel.IsExists() ? AccessState.Lock : AccessState.ReadyToActionOrUnlock);
                            }
                            else
                            {
                                accessState = AccessState.Lock;
                            }
                        }
                        else
                        {
                            accessState = (_activeModel.IsExists() ? AccessState.Lock : AccessState.ReadyToActionOrUnlock);
                        }
                    }
                    else
                    {
                        // All assembly dependencies, active or not, must share one state. For
                        // example, two at Lock give the exists-based result, while one at Lock and
                        // one at Unlock match no branch and leave Lock.
                        if (IsAssemblyDependState(AccessState.Lock))
                        {
                            accessState = (_activeModel.IsExists() ? AccessState.Lock : AccessState.ReadyToActionOrUnlock);
                        }
                        else if (IsAssemblyDependState(AccessState.ReadyToActionOrLock))
                        {
                            accessState = (_activeModel.IsExists() ? AccessState.Lock : AccessState.ReadyToActionOrUnlock);
                        }
                        else if (IsAssemblyDependState(AccessState.Action))
                        {
                            accessState = AccessState.Unlock;
                        }
                        else if (IsAssemblyDependState(AccessState.ReadyToActionOrUnlock))
                        {
                            accessState = AccessState.Unlock;
                        }
                        else if (IsAssemblyDependState(AccessState.Unlock))
                        {
                            accessState = AccessState.Unlock;
                        }
                    }
                } 
                else if (_workState == WorkState.Disassembly)
                {
                    // In Disassembly, when every active access dependency is at Lock,
                    // ReadyToActionOrLock or Action, this part stays Lock; when all are at
                    // ReadyToActionOrUnlock or Unlock, the model decides.
                    if (IsAnyAccessDepend())
                    {
                        if (IsAccessDependState(AccessState.Lock))
                        {
                            accessState = AccessState.Lock;
                        }
                        else if (IsAccessDependState(AccessState.ReadyToActionOrLock))
                        {
                            accessState = AccessState.Lock;
                        }
                        else if (IsAccessDependState(AccessState.Action))
                        {
                            accessState = AccessState.Lock;
                        }
                        else if (IsAccessDependState(AccessState.ReadyToActionOrUnlock))
                        {
                            // Each inner ternary repeats its enclosing test. In effect, an
                            // existing model gives ReadyToActionOrLock, a pending unlink gives
                            // ReadyToActionOrUnlock, and anything else gives Unlock.
                            if (_activeModel.IsExists())
                            {
                                accessState = (_activeModel.IsExists() ? AccessState.ReadyToActionOrLock : AccessState.Unlock);
                            } 
                            else if (_activeModel.IsUnlinkAction())
                            {
                                accessState = (_activeModel.IsUnlinkAction() ? AccessState.ReadyToActionOrUnlock : AccessState.Unlock);
                            }
                            else
                            {
                                accessState = AccessState.Unlock;
                            }
                        }
                        else if (IsAccessDependState(AccessState.Unlock))
                        {
                            if (_activeModel.IsExists())
                            {
                                accessState = (_activeModel.IsExists() ? AccessState.ReadyToActionOrLock : AccessState.Unlock);
                            }
                            else if (_activeModel.IsUnlinkAction())
                            {
                                accessState = (_activeModel.IsUnlinkAction() ? AccessState.ReadyToActionOrUnlock : AccessState.Unlock);
                            }
                            else
                            {
                                accessState = AccessState.Unlock;
                            }
                        }
                    }
                    else 
                    {
                        // With no active access dependency, an existing model gives
                        // ReadyToActionOrLock and a missing one gives Unlock.
                        if (_activeModel.IsExists())
                        {
                            accessState = (_activeModel.IsExists() ? AccessState.ReadyToActionOrLock : AccessState.Unlock);
                        }
                        else
                        {
                            accessState = AccessState.Unlock;
                        }
                    }
                }
                else if (_workState == WorkState.Idle)
                {
                    accessState = (_activeModel.IsExists() ? AccessState.Lock : AccessState.Unlock);
                }
                else
                {
                    Debug.Log("Unknown WorkState!");
                }
            }
            else
            {
                _accessState = AccessState.Unlock;
            }

            // The dirty flag forces the model refresh and the post even when the result equals the
            // stored state, so a work-mode change always reaches the model and the bus.
            if ( _accessState != accessState || _isDirty )
            {
                _isDirty = false;

                _accessState = accessState;

                _activeModel.UpdateAccessState();
                PostAccessState();
            }
        }

        #endregion

        #region internal_events

        /// <summary>
        /// Ignores its own posts, and ignores every message while inactive. Otherwise it
        /// recalculates when the sender is in either list, returning at the first match, so a part
        /// listed in both lists triggers only one recalculation.
        /// </summary>
        public void OnMessage(PartAccessStateChangeMessage message)
        {
            if (isActive == false || message.simPart.Equals(this) )
            {
                return;
            }

            foreach (SimPart part in _accessDepend)
            {
                if (message.simPart.Equals(part) )
                {
                    UpdateAccessState();
                    return;
                }
            }

            foreach (SimPart part in _assemblyDepend)
            {
                if (message.simPart.Equals(part))
                {
                    UpdateAccessState();
                    return;
                }
            }
        }

        #endregion

        #region ubeh_events

        private void Start()
        {
            // Availability is fixed here from Config by GameObject name; inactive parts still
            // subscribe but return early from every message.
            _isActive = Config.instance.IsPartAvailable(name);
            _isDirty = false;

            _models = GetComponentsInChildren<ISimModel>();
            if (string.IsNullOrEmpty(_sender))
            {
                _sender = name;
            }

            // Returning here skips the subscription and leaves _activeModel null, so every method
            // that uses the model needs at least one child model.
            if (_models.Length == 0)
            {
                Debug.LogError("[SimPart]: <Part:" + name + "> musi posiadać minimum 1 <IModel>!");

                return;
            }

            // Parts begin in Disassembly, while _accessState keeps its default Lock until the
            // first recalculation.
            _workState = WorkState.Disassembly;
            if (string.IsNullOrEmpty(_assemblyModelName))
            {
                _activeModel = _models[0];
            }
            else
            {
                // With no name match, _activeModel stays null and the error below is logged.
                foreach (ISimModel model in _models)
                {
                    if (model.gameObject.name == _assemblyModelName)
                    {
                        _activeModel = model;
                        break;
                    }
                }
            }

            if (_activeModel == null)
            {
                Debug.LogError("[SimPart]: <Part:" + name + "> Mam problem z ustaleniem aktywnego modelu. Sprawdź nazwy.");
            }
            else
            {
                _modelState = _activeModel.modelState;
            }
            
            Debug.Log(name + "-" + _modelState);

            Services.messageBus.Subscribe<PartAccessStateChangeMessage>(this);
        }

        /// <summary>
        /// Once disabled, the part no longer reacts to dependency changes.
        /// </summary>
        private void OnDisable()
        {
            Services.messageBus.Unsubscribe<PartAccessStateChangeMessage>(this);
        }

        #endregion

        #region ubeh_methods

        /// <summary>
        /// Inactive access dependencies are treated as absent.
        /// </summary>
        private bool IsAnyAccessDepend()
        {
            foreach (SimPart part in _accessDepend)
            {
                if (part.isActive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An empty list gives false, but a non-empty list whose parts are all inactive gives true,
        /// since inactive parts are skipped.
        /// </summary>
        private bool IsAccessDependState(AccessState state)
        {
            if (_accessDepend.Length == 0)
            {
                return false;
            }

            foreach (SimPart part in _accessDepend)
            {
                if (part.isActive && part.accessState != state)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Counts every assembly dependency, active or not; an empty list gives false, so
        /// UpdateAccessState handles that case in a separate branch.
        /// </summary>
        private bool IsAssemblyDependState(AccessState state)
        {
            if (_assemblyDepend.Length == 0)
            {
                return false;
            }

            foreach (SimPart part in _assemblyDepend)
            {
                if (part.accessState != state)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The message carries the value of _accessState at posting time.
        /// </summary>
        private void PostAccessState()
        {
            PartAccessStateChangeMessage message = new PartAccessStateChangeMessage(this, _accessState);
            Services.messageBus.Post(message);
        }

        /// <summary>
        /// Deactivates the GameObject of every model, the active one included.
        /// </summary>
        private void HideAllModels()
        {
            foreach (ISimModel model in _models)
            {
                model.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reactivates only the active model's GameObject.
        /// </summary>
        private void ShowModel()
        {
            _activeModel.gameObject.SetActive(true);
        }

        #endregion
    }

    /// <summary>
    /// Read-only notice of a part's new access state; SimPart.OnMessage uses the part reference to
    /// decide whether to recalculate.
    /// </summary>
    public class PartAccessStateChangeMessage
    {
        public PartAccessStateChangeMessage(SimPart simPart, SimPart.AccessState accessState)
        {
            this.simPart = simPart;
            this.accessState = accessState;
        }

        public SimPart simPart { get; private set; }
        public SimPart.AccessState accessState { get; private set; }
    }

    /// <summary>
    /// Posted by Assembly and Disassembly, not by Idle.
    /// </summary>
    public class PartWorkStateChangeMessage
    {
        public PartWorkStateChangeMessage(SimPart part, SimPart.WorkState workState)
        {
            this.part = part;
            this.workState = workState;
        }

        public SimPart part { get; private set; }
        public SimPart.WorkState workState { get; private set; }
    }
}
