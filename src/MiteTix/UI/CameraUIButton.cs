/*
 * Posts a CameraUIButtonMessage with Enter or Exit when the mouse enters or leaves this object.
 * The message carries the camera name from the CameraUIData on the same object.
 */
using UnityEngine;

namespace MiteTix.UI
{
    [RequireComponent(typeof(CameraUIData))]
    public class CameraUIButton : MonoBehaviour
    {
        private CameraUIData _cameraData;

        private void OnMouseEnter()
        {
            // Until Start has cached the CameraUIData, mouse events only log an error.
            if (_cameraData != null)
            {
                CameraUIButtonMessage message = new CameraUIButtonMessage(
                    gameObject,
                    CameraUIButtonMessage.MessageAction.Enter,
                    _cameraData.targetCameraName
                );
                Services.messageBus.Post(message);
            }
            else
            {
                Debug.LogError("Brakuje komponentu CameraUIData!");
            }
        }

        private void OnMouseExit()
        {
            if (_cameraData != null)
            {
                CameraUIButtonMessage message = new CameraUIButtonMessage(
                    gameObject,
                    CameraUIButtonMessage.MessageAction.Exit,
                    _cameraData.targetCameraName
                );
                Services.messageBus.Post(message);
            }
            else
            {
                Debug.LogError("Brakuje komponentu CameraUIData!");
            }
        }

        // Use this for initialization
        void Start()
        {
            // RequireComponent keeps a CameraUIData on this object, so this lookup finds it once
            // Start runs.
            _cameraData = GetComponent<CameraUIData>();
        }
    }
}
