/*
 * Runs the workshop screen where the player chooses a tool, passing every step through the message
 * bus. WorkshopMessage opens or closes the screen and tells the toolbox to open or close with it.
 * WorkshopToolInfoMessage opens the info panel for a clicked tool, closes it, or takes the tool.
 * Taking a tool posts ChangeToolMessage with the tool's name, then closes the workshop the same
 * way the close button does. A tool is identified by its button's GameObject name, which is also
 * the name other views match against.
 */
using MiteTix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiteTix.Workshop
{
    public class WorkshopMessage
    {
        public enum WorkshopAction
        {
            Open,
            Close
        }

        public WorkshopMessage(GameObject entity, WorkshopAction action)
        {
            this.entity = entity;
            this.action = action;
        }

        public GameObject entity { get; private set; }
        public WorkshopAction action { get; private set; }
    }


    public class WorkshopToolInfoMessage
    {
        public enum WorkshopToolInfoAction
        {
            Open,
            Close,
            TakeTool
        }

        public WorkshopToolInfoMessage(GameObject entity, WorkshopToolInfoAction action, string toolId)
        {
            this.entity = entity;
            this.action = action;
            this.toolId = toolId;
        }

        public GameObject entity { get; private set; }
        public WorkshopToolInfoAction action { get; private set; }
        public string toolId { get; private set; }
    }


    public class WorkshopController : MonoBehaviour, IHandleMessage<WorkshopMessage>, IHandleMessage<WorkshopToolInfoMessage>
    {
        [SerializeField]
        private GameObject _workshopUI;
        [SerializeField]
        private GameObject _toolInfoUI;

        //aktualne narzędzie użytkownika - jego przycisk nosi nazwę narzędzia
        private GameObject _currentTool;

        public void UIClickClose()
        {
            WorkshopMessage message = new WorkshopMessage(gameObject, WorkshopMessage.WorkshopAction.Close);
            Services.messageBus.Post(message);
        }

        /// <summary>
        /// Reads the clicked tool button through the EventSystem selection; its name is the tool's name.
        /// </summary>
        public void UIClickTool()
        {
            GameObject tool = EventSystem.current.currentSelectedGameObject;
            // The button itself becomes the message entity, and OnMessage keeps it as the current
            // tool.
            WorkshopToolInfoMessage message = new WorkshopToolInfoMessage(tool, WorkshopToolInfoMessage.WorkshopToolInfoAction.Open, tool.name);
            Services.messageBus.Post(message);
        }

        public void UIClickToolInfoClose()
        {
            WorkshopToolInfoMessage message = new WorkshopToolInfoMessage(gameObject, WorkshopToolInfoMessage.WorkshopToolInfoAction.Close, null);
            Services.messageBus.Post(message);
        }

        public void UIClickTakeTool()
        {
            // Needs a tool opened through UIClickTool first. The reference is not cleared on
            // close, so it still points at that button after the workshop reopens.
            WorkshopToolInfoMessage message = new WorkshopToolInfoMessage(gameObject, WorkshopToolInfoMessage.WorkshopToolInfoAction.TakeTool, _currentTool.name);
            Services.messageBus.Post(message);
        }

        public void OnMessage(WorkshopMessage message)
        {
            if (message.action == WorkshopMessage.WorkshopAction.Open)
            {
                _workshopUI.SetActive(true);
                // The info panel always starts closed when the workshop opens.
                _toolInfoUI.SetActive(false);
                Services.messageBus.Post(new ToolboxMessage(gameObject, ToolboxMessage.Action.Open));
            }
            else if (message.action == WorkshopMessage.WorkshopAction.Close)
            {
                _workshopUI.SetActive(false);
                Services.messageBus.Post(new ToolboxMessage(gameObject, ToolboxMessage.Action.Close));
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        public void OnMessage(WorkshopToolInfoMessage message)
        {
            if (message.action == WorkshopToolInfoMessage.WorkshopToolInfoAction.Open)
            {
                _currentTool = message.entity;
                _toolInfoUI.SetActive(true);
                // The button is passed on so that ToolboxInfoTextController can show its name.
                Services.messageBus.Post(new ToolBoxInfoMessage(_currentTool, ToolBoxInfoMessage.InfoAction.Show));
            }
            else if (message.action == WorkshopToolInfoMessage.WorkshopToolInfoAction.Close)
            {
                _toolInfoUI.SetActive(false);
                Services.messageBus.Post(new ToolBoxInfoMessage(gameObject, ToolBoxInfoMessage.InfoAction.Hide));
            }
            else if (message.action == WorkshopToolInfoMessage.WorkshopToolInfoAction.TakeTool)
            {
                // The tool name travels in ChangeToolMessage, and WorkStateInfoUIController
                // matches it against its child names.
                Services.messageBus.Post(new ChangeToolMessage(gameObject, message.toolId));
                // UIClickClose posts WorkshopMessage Close, which hides the screen and closes the
                // toolbox in the Close branch above.
                UIClickClose();
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        // Use this for initialization
        private void Start()
        {
            _workshopUI.SetActive(false);
            // Both panels stay hidden until a WorkshopMessage Open arrives.
            _toolInfoUI.SetActive(false);

            Services.messageBus.Subscribe<WorkshopMessage>(this);
            Services.messageBus.Subscribe<WorkshopToolInfoMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<WorkshopToolInfoMessage>(this);
            Services.messageBus.Unsubscribe<WorkshopMessage>(this);
        }
    }
}
