/*
 * Shows which tool is in hand and which part is being worked on. Under each info panel it enables
 * the child whose name equals the current tool name or the current part's active model name.
 * ChangeToolMessage sets the tool, and an Assembly work-state change sets the part. A Disassembly
 * clears the part only when it is that same part. Each change rebuilds the view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix.UI
{
    public class WorkStateInfoUIController : MonoBehaviour, IHandleMessage<ChangeToolMessage>, IHandleMessage<PartWorkStateChangeMessage>
    {
        [SerializeField]
        private GameObject _workStateInfoUI;
        [SerializeField]
        private GameObject _toolInfoUI;
        [SerializeField]
        private GameObject _partInfoUI;

        private string _currentTool;
        private SimPart _currentPart;

        public void OnMessage(ChangeToolMessage message)
        {
            _currentTool = message.toolName;
            UpdateView();
        }

        public void OnMessage(PartWorkStateChangeMessage message)
        {
            if (message.workState == SimPart.WorkState.Assembly)
            {
                _currentPart = message.part;
                UpdateView();
            }
            else if (message.workState == SimPart.WorkState.Disassembly)
            {
                // A disassembly of some other part leaves the current one shown.
                if (_currentPart != null && _currentPart.Equals(message.part))
                {
                    _currentPart = null;
                    UpdateView();
                }
            }
        }

        // Use this for initialization
        private void Start()
        {
            // Runs before any message arrives, with no tool and no part, so every child and both
            // panels start hidden.
            UpdateView();
            Services.messageBus.Subscribe<ChangeToolMessage>(this);
            Services.messageBus.Subscribe<PartWorkStateChangeMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<PartWorkStateChangeMessage>(this);
            Services.messageBus.Unsubscribe<ChangeToolMessage>(this);
        }

        private void UpdateView()
        {
            // Example: with tool "Hammer" and children "Hammer" and "Saw", only "Hammer" is shown
            // and the tool panel turns on. A name that matches no child leaves the panel off.
            _toolInfoUI.SetActive(false);
            foreach (Transform child in _toolInfoUI.transform)
            {
                if (child.name == _currentTool)
                {
                    _toolInfoUI.SetActive(true);
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }

            _partInfoUI.SetActive(false);
            if (_currentPart != null)
            {
                foreach (Transform child in _partInfoUI.transform)
                {
                    if (child.name == _currentPart.activeModel.gameObject.name)
                    {
                        _partInfoUI.SetActive(true);
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }

            // The outer panel is on when either inner panel found a match.
            _workStateInfoUI.SetActive(_toolInfoUI.activeSelf || _partInfoUI.activeSelf);
        }
    }
}
