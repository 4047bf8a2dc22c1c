/*
 * Immutable request for the camera panel: open, close or select. In the posts shown, value carries
 * a camera name only for Select and is null otherwise.
 */
using UnityEngine;

namespace MiteTix.UI
{
    public class CameraUIMessage
    {
        public enum CameraUIAction
        {
            Open,
            Close,
            Select
        }

        public CameraUIMessage(GameObject entity, CameraUIAction action, string value)
        {
            this.entity = entity;
            this.action = action;
            this.value = value;
        }

        public GameObject entity { get; private set; }
        public CameraUIAction action { get; private set; }
        public string value { get; private set; }
    }
}
