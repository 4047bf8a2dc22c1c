using UnityEngine;

namespace MiteTix
{
    public class SimController : MonoBehaviour, IHandleMessage<ChangeToolMessage>, IHandleMessage<SimMessage>
    {
        // 系统状态
        public enum WorkState
        {
            Init,
            Assembly,
            Disassembly,
        }

        // 单件实例
        static SimController _instance;

        // SimPart件
        SimPart[] _parts;

        // 工具名称
        string _tool;

        // 当前状态
        WorkState _workState;

        // Use this for initialization
        void Start()
        {
            _tool = "Hand";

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
            // 监听按键，将所有零部件切换到拆卸
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SwitchAllToDisassembly();
            }
        }

        // 初始化所有零部件
        void InitParts()
        {
            _parts = FindObjectsOfType<SimPart>();
        }

        // 状态切换到装配
        void Assembly()
        {
            _workState = WorkState.Assembly;
            foreach (var part in _parts)
            {
                part.UpdateAccessState();
            }
        }

        // 状态切换到拆卸
        void Disassembly()
        {
            _workState = WorkState.Disassembly;
            foreach (var part in _parts)
            {
                part.UpdateAccessState();
            }
        }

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
        // 单件实例
        public static SimController instance { get { return _instance; } }

        // 工具
        public string tool { get { return _tool; } }

        // 状态
        public WorkState simState { get { return _workState; } }

        //// ChangeToolMessage
        public void OnMessage(ChangeToolMessage message)
        {
            _tool = message.toolName;
        }

        public void OnMessage(SimMessage message)
        {
            if(message.action == SimMessage.Action.ApplicationQuit)
            {
                Application.Quit();
            }
        }

        //// Messages
        private void Awake()
        {
            _instance = this;
        }
    }
}
