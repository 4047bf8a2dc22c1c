/*
 * Opens and closes a camera-selection panel and turns button clicks into camera changes, all
 * through the message bus. The click handlers post Open or Close messages, and the panel is
 * toggled only when this component, as a subscriber, receives such a message in OnMessage. Select
 * messages are passed on as Change requests.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiteTix.UI
{
    public class CameraUIController : MonoBehaviour, IHandleMessage<CameraUIMessage>
    {
        [SerializeField]
        private GameObject _camerasUI;

        public void UIClickOpen()
        {
            CameraUIMessage message = new CameraUIMessage(gameObject, CameraUIMessage.CameraUIAction.Open, null);
            Services.messageBus.Post(message);
        }

        public void UIClickClose()
        {
            PostCloseMessage();
        }

        public void UIClickCamera()
        {
            // Reads the camera name from the UI object the event system has selected, normally the
            // clicked button. If that object has no CameraUIData, data is null and reading its
            // name throws.
            var data = EventSystem.current.currentSelectedGameObject.GetComponent<CameraUIData>();
            GameObject target = EventSystem.current.currentSelectedGameObject;
            // The button is the sender, not the CameraManager's object, so CameraManager does not
            // skip the request as its own.
            var message = new ChangeCameraMessage(target, ChangeCameraMessage.MessageAction.Change, data.targetCameraName);
            Services.messageBus.Post(message);

            PostCloseMessage();
        }

        public void OnMessage(CameraUIMessage message)
        {
            if (message.action == CameraUIMessage.CameraUIAction.Open)
            {
                _camerasUI.SetActive(true);
            }
            else if (message.action == CameraUIMessage.CameraUIAction.Close)
            {
                _camerasUI.SetActive(false);
            }
            else if (message.action == CameraUIMessage.CameraUIAction.Select)
            {
                var cameraMessage = new ChangeCameraMessage(message.entity, ChangeCameraMessage.MessageAction.Change, message.value);
                Services.messageBus.Post(cameraMessage);
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        // Use this for initialization
        void Start()
        {
            _camerasUI.SetActive(false);
            Services.messageBus.Subscribe(this);
        }

        void OnDestroy()
        {
            Services.messageBus.Unsubscribe(this);
        }

        void PostCloseMessage()
        {
            CameraUIMessage message = new CameraUIMessage(gameObject, CameraUIMessage.CameraUIAction.Close, null);
            Services.messageBus.Post(message);
        }
    }
}
