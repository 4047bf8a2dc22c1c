/*
 * Immutable message that pairs a sending object with a simulation-wide action; SimController quits
 * the application when the action is ApplicationQuit.
 */
using UnityEngine;

namespace MiteTix
{
    public class SimMessage
    {
        // Enum
        public enum Action
        {
            ApplicationQuit
        }

        // Data Member
        public GameObject entity { get; private set; }
        public Action action { get; private set; }

        // Constructor
        public SimMessage(GameObject entity, Action action)
        {
            this.entity = entity;
            this.action = action;
        }
    }
}
