/*
 * Switches an image between the on and off sprites as Change messages arrive, showing on only when
 * the message names this indicator's camera. It starts with the off sprite and lights up once a
 * Change message arrives, such as the reply CameraManager posts to a PostCurrent request; other
 * actions are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{
    public class CameraUIIndicator : MonoBehaviour, IHandleMessage<ChangeCameraMessage>
    {
        [SerializeField]
        private string _cameraName;
        [SerializeField]
        private Image _targetImage;
        [SerializeField]
        private Sprite _cameraOnImage;
        [SerializeField]
        private Sprite _cameraOffImage;

        public void OnMessage(ChangeCameraMessage message)
        {
            if (message.messageAction == ChangeCameraMessage.MessageAction.Change)
            {
                if (message.cameraName == _cameraName)
                {
                    _targetImage.sprite = _cameraOnImage;
                }
                else
                {
                    _targetImage.sprite = _cameraOffImage;
                }
            }
        }

        // Use this for initialization
        void Start()
        {
            _targetImage.sprite = _cameraOffImage;
            Services.messageBus.Subscribe(this);
        }

        void OnDestroy()
        {
            Services.messageBus.Unsubscribe(this);
        }
    }
}
