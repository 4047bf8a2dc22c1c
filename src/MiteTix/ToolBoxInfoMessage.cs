/*
 * Immutable message that pairs a sending object with a Show or Hide action. Both values are fixed
 * by the constructor because the setters are private.
 */
using UnityEngine;

namespace MiteTix
{
    public class ToolBoxInfoMessage
    {
        // Enum
        public enum InfoAction
        {
            Show,
            Hide,
        }

        // Data Member
        public GameObject entity { get; private set; }
        public InfoAction action { get; private set; }

        // Constructor
        public ToolBoxInfoMessage(GameObject entity, InfoAction action)
        {
            this.entity = entity;
            this.action = action;
        }
    }
}
