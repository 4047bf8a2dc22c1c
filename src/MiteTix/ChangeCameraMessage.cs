/*
 * Immutable request about a camera that carries the sending object, an action and a camera name.
 * All three values are fixed by the constructor because the setters are private.
 */
using UnityEngine;

namespace MiteTix
{
    public class ChangeCameraMessage
    {
        public enum MessageAction
        {
            Change,
            PostCurrent,
        };

        public GameObject entity { get; private set; }

        public string cameraName { get; private set; }

        public MessageAction messageAction { get; private set; }

        public ChangeCameraMessage(GameObject entity, MessageAction messageAction, string cameraName)
        {
            this.entity = entity;
            this.messageAction = messageAction;
            this.cameraName = cameraName;
        }
    }
}
