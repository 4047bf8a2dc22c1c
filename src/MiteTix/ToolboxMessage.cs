/*
 * Immutable message that pairs a sending object with an Open or Close action for a toolbox. Both
 * values are fixed at construction by private setters.
 */
using UnityEngine;

namespace MiteTix
{
    public class ToolboxMessage
    {
        // Enum
        public enum Action
        {
            Open,
            Close
        }

        // Data Member
        public GameObject entity { get; private set; }
        public Action action { get; private set; }

        // Constructor
        public ToolboxMessage(GameObject entity, Action action)
        {
            this.entity = entity;
            this.action = action;
        }
    }
}
