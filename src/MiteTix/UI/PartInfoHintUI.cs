/*
 * Shows a floating tooltip for a simulated part while the pointer collider is inside it. Enter
 * shows the part's hintText at once, and Exit hides it after a short delay. Update keeps the panel
 * over the part's active model on screen. Each show or hide is also announced on the message bus
 * as a PartInfoHintUIMessage for other listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix.UI
{
    public class PartInfoHintUI : MonoBehaviour, IHandleMessage<SimPartColliderMessage>
    {
        [SerializeField]
        private GameObject _partInfoHintUI;
        [SerializeField]
        private Text _partInfoHintText;

        //ostatni zapamiętany Part - używane do delay przy zaniku tooltipów
        private SimPart _currentPart;

        [SerializeField]
        private float _delayTime = 0.2f;

        public void OnMessage(SimPartColliderMessage message)
        {
            if (message.action == SimPartColliderMessage.SimPartColliderAction.Enter)
            {
                ShowHint(message.part);
            }
            else if (message.action == SimPartColliderMessage.SimPartColliderAction.Exit)
            {
                // Invoke, IsInvoking and CancelInvoke find HideHint by its name as a string, so
                // renaming the method breaks them without a compile error.
                Invoke("HideHint", _delayTime);
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        // Use this for initialization
        private void Start()
        {
            _partInfoHintUI.SetActive(false);
            Services.messageBus.Subscribe<SimPartColliderMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<SimPartColliderMessage>(this);
        }

        // Update is called once per frame
        private void Update()
        {
            if (_partInfoHintUI.activeSelf)
            {
                // Runs only while the panel is active, which happens only after ShowHint has set
                // _currentPart.
                Vector3 position = Camera.main.WorldToScreenPoint(_currentPart.activeModel.gameObject.transform.position);
                _partInfoHintUI.transform.position = position;
            }
        }

        private void ShowHint(SimPart part)
        {
            // Example: an Exit on part A schedules a hide. An Enter on part B 0.1 s later cancels
            // that hide and hides A now, posting Hide, before B's hint is shown and Show is
            // posted.
            if (IsInvoking("HideHint"))
            {
                CancelInvoke("HideHint");
                HideHint();
            }

            _currentPart = part;
            // A part without hint text leaves the panel hidden and posts nothing, though it still
            // becomes the current part.
            if (!string.IsNullOrEmpty(_currentPart.hintText))
            {
                _partInfoHintUI.SetActive(true);
                _partInfoHintText.text = _currentPart.hintText;

                PartInfoHintUIMessage message = new PartInfoHintUIMessage(_currentPart, PartInfoHintUIMessage.PartInfoHintUIAction.Show);
                Services.messageBus.Post(message);
            }
        }

        private void HideHint()
        {
            _currentPart = null;
            _partInfoHintUI.SetActive(false);

            PartInfoHintUIMessage message = new PartInfoHintUIMessage(_currentPart, PartInfoHintUIMessage.PartInfoHintUIAction.Hide);
            Services.messageBus.Post(message);
        }
    }

    public class PartInfoHintUIMessage
    {
        public enum PartInfoHintUIAction
        {
            Show,
            Hide
        }

        public SimPart part { get; private set; }
        public PartInfoHintUIAction action { get; private set; }

        public PartInfoHintUIMessage(SimPart part, PartInfoHintUIAction action)
        {
            this.part = part;
            this.action = action;
        }
    }
}
