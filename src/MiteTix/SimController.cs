/*
 * Scene-wide controller that gathers every SimPart at start, switches to disassembly one second
 * later and asks each part to refresh its access state. It remembers the current tool from
 * ChangeToolMessage and quits on a SimMessage quit request. It also offers name-based lookups and
 * bulk state changes over the parts. A static instance set in Awake lets other code reach it.
 */
using UnityEngine;

namespace MiteTix
{
    public class SimController : MonoBehaviour, IHandleMessage<ChangeToolMessage>, IHandleMessage<SimMessage>
    {
        // System state
        public enum WorkState
        {
            Init,
            Assembly,
            Disassembly,
        }

        // Singleton instance
        static SimController _instance;

        // The parts
        SimPart[] _parts;

        // Tool name
        string _tool;

        // Current state
        WorkState _workState;

        // Use this for initialization
        void Start()
        {
            // Start runs after OnEnable, so this default overwrites any tool message received in
            // between.
            _tool = "Hand";

            // Parts must be collected before the delayed Disassembly call, which iterates them;
            // Invoke finds that method by its name string.
            InitParts();
            Invoke("Disassembly", 1f);
        }

        void OnEnable()
        {
            Services.messageBus.Subscribe<ChangeToolMessage>(this);
            Services.messageBus.Subscribe<SimMessage>(this);
        }
        
        void OnDisable()
        {
            Services.messageBus.Unsubscribe<SimMessage>(this);
            Services.messageBus.Unsubscribe<ChangeToolMessage>(this);
        }

        // Update is called once per frame
        void Update()
        {
            // Escape switches every part to disassembly
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SwitchAllToDisassembly();
            }
        }

        // Find all parts
        void InitParts()
        {
            // FindObjectsOfType returns only the active objects present now, so parts created or
            // activated later are not included.
            _parts = FindObjectsOfType<SimPart>();
        }

        // Switch to assembly
        void Assembly()
        {
            _workState = WorkState.Assembly;
            foreach (var part in _parts)
            {
                part.UpdateAccessState();
            }
        }

        // Switch to disassembly
        void Disassembly()
        {
            // The state is set before the loop, so any code reading simState during a part's
            // refresh sees the new value.
            _workState = WorkState.Disassembly;
            foreach (var part in _parts)
            {
                part.UpdateAccessState();
            }
        }

        /// <summary>
        /// Returns the first part whose name matches and logs its state; when nothing matches, the
        /// output is an empty string.
        /// </summary>
        public bool TryGetPartModelState(string partName, out string modelStatus)
        {
            foreach (var part in _parts)
            {
                if (part.name == partName)
                {
                    modelStatus = part.modelState;
                    Debug.Log(part.name + ":" + modelStatus);
                    return true;
                }
            }
            modelStatus = string.Empty;
            return false;
        }

        public void UnlinkActiveModelFromPart(string partName)
        {
            // Unlike the lookup, this unlinks every part with the given name, not only the first
            // one.
            foreach(var part in _parts)
            {
                if(part.name == partName)
                {
                    part.activeModel.Unlink();
                }
            }
        }

        public void SwitchAllToIdle()
        {
            foreach(var part in _parts)
            {
                part.Idle();
            }
        }
        public void SwitchAllToDisassembly()
        {
            foreach(var part in _parts)
            {
                if(part.workState != SimPart.WorkState.Disassembly)
                {
                    part.Disassembly();
                }
            }
        }

        //// Properties
        // Singleton instance
        public static SimController instance { get { return _instance; } }

        // Tool
        public string tool { get { return _tool; } }

        // State
        public WorkState simState { get { return _workState; } }

        //// ChangeToolMessage
        public void OnMessage(ChangeToolMessage message)
        {
            _tool = message.toolName;
        }

        public void OnMessage(SimMessage message)
        {
            // Other actions are ignored, and Application.Quit has no effect inside the editor.
            if(message.action == SimMessage.Action.ApplicationQuit)
            {
                Application.Quit();
            }
        }

        //// Messages
        private void Awake()
        {
            // Each Awake overwrites the instance, so with several controllers the last one
            // awakened wins.
            _instance = this;
        }
    }
}
