/*
 * Immutable payload naming the sender object, whether the mouse entered or exited, and the target
 * camera name. The private setters leave the constructor as the only writer.
 */
using UnityEngine;

namespace MiteTix.UI
{
    public class CameraUIButtonMessage
    {
        public enum MessageAction
        {
            Enter,
            Exit
        };

        public CameraUIButtonMessage(GameObject entity, MessageAction messageAction, string cameraName)
        {
            this.entity = entity;
            this.messageAction = messageAction;
            this.cameraName = cameraName;
        }

        public GameObject entity { get; private set; }
        public MessageAction messageAction { get; private set; }
        public string cameraName { get; private set; }
    }
}
