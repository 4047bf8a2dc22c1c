/*
 * Keeps one of four cameras enabled, switching cameras when a ChangeCameraMessage on the message
 * bus names one by its object name. A PostCurrent request is answered with a Change message that
 * names the enabled camera and has this object as sender. The self-check at the top of OnMessage
 * makes this component ignore its own reply, while other subscribers such as camera indicators
 * still receive it. Start enables the second camera and subscribes, and OnDestroy unsubscribes.
 */
using UnityEngine;

namespace MiteTix
{
    public class CameraManager : MonoBehaviour, IHandleMessage<ChangeCameraMessage>
    {
        [SerializeField]
        private Camera _cam1;
        [SerializeField]
        private Camera _cam2;
        [SerializeField]
        private Camera _cam3;
        [SerializeField]
        private Camera _cam4;

        // ON MESSAGE
        public void OnMessage(ChangeCameraMessage message)
        {
            if (message.entity.Equals(gameObject))
            {
                return;
            }

            if (message.messageAction == ChangeCameraMessage.MessageAction.Change)
            {
                // Names are compared with the camera object names in field order, so if two
                // cameras share a name the first one wins. An unmatched name logs an error and
                // leaves the current camera on.
                if (message.cameraName == _cam1.name)
                {
                    DisableAll();
                    _cam1.enabled = true;
                    Camera.SetupCurrent(_cam1);
                }
                else if (message.cameraName == _cam2.name)
                {
                    DisableAll();
                    _cam2.enabled = true;
                    Camera.SetupCurrent(_cam2);
                }
                else if (message.cameraName == _cam3.name)
                {
                    DisableAll();
                    _cam3.enabled = true;
                    Camera.SetupCurrent(_cam3);
                }
                else if (message.cameraName == _cam4.name)
                {
                    DisableAll();
                    _cam4.enabled = true;
                    Camera.SetupCurrent(_cam4);
                }
                else
                {
                    Debug.LogError("Nieznana kamera!");
                }
            }
            else if (message.messageAction == ChangeCameraMessage.MessageAction.PostCurrent)
            {
                ChangeCameraMessage currentCameraMessage = new ChangeCameraMessage(
                    gameObject,
                    ChangeCameraMessage.MessageAction.Change,
                    GetCurrentCamName()
                );
                Services.messageBus.Post(currentCameraMessage);
            }
        }

        // Use this for initialization
        void Start()
        {
            DisableAll();
            _cam2.enabled = true;
            Services.messageBus.Subscribe(this);
        }

        void OnDestroy()
        {
            Services.messageBus.Unsubscribe(this);
        }

        void DisableAll()
        {
            _cam1.enabled = false;
            _cam2.enabled = false;
            _cam3.enabled = false;
            _cam4.enabled = false;
        }

        /// <summary>
        /// Returns the first enabled camera in field order, or an empty string when none is
        /// enabled; that empty name then matches no indicator.
        /// </summary>
        string GetCurrentCamName()
        {
            if (_cam1.enabled)
            {
                return _cam1.name;
            }
            else if (_cam2.enabled)
            {
                return _cam2.name;
            }
            else if (_cam3.enabled)
            {
                return _cam3.name;
            }
            else if (_cam4.enabled)
            {
                return _cam4.name;
            }
            return string.Empty;
        }
    }
}
