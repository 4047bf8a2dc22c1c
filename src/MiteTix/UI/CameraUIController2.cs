/*
 * Turns button clicks and Select messages into Change requests, and has no panel to open or close.
 * Open and Close messages only log an error.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiteTix.UI
{
    public class CameraUIController2 : MonoBehaviour, IHandleMessage<CameraUIMessage>
    {
        public void UIClickCamera(string cameraName)
        {
            // A null or empty argument falls back to the CameraUIData on the currently selected UI
            // object, so a button can pass a name or leave it blank.
            if (string.IsNullOrEmpty(cameraName))
            {
                var data = EventSystem.current.currentSelectedGameObject.GetComponent<CameraUIData>();
                cameraName = data.targetCameraName;
            }
            GameObject target = EventSystem.current.currentSelectedGameObject;
            var message = new ChangeCameraMessage(target, ChangeCameraMessage.MessageAction.Change, cameraName);
            Services.messageBus.Post(message);
        }

        public void OnMessage(CameraUIMessage message)
        {
            if (message.action == CameraUIMessage.CameraUIAction.Select)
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
            Services.messageBus.Subscribe(this);
            // Asks CameraManager to announce the enabled camera, so indicators that have already
            // subscribed can show it at startup.
            var message = new ChangeCameraMessage(gameObject, ChangeCameraMessage.MessageAction.PostCurrent, null);
            Services.messageBus.Post(message);
        }

        void OnDestroy()
        {
            Services.messageBus.Unsubscribe(this);
        }
    }
}
