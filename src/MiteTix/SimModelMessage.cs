/*
 * Immutable message that carries a sending object, a request to bind or unbind storage, and a
 * target string. All three values are set once in the constructor.
 */
using UnityEngine;

namespace MiteTix
{
    public class SimModelMessage
    {
        // Enum
        public enum SimModelAction
        {
            BindStorage,
            UnbindStorage,
        }

        // Data Member
        public GameObject entity { get; private set; }
        public SimModelAction action { get; private set; }
        public string target { get; private set; }

        // Constructor
        public SimModelMessage(GameObject entity, SimModelAction action, string target)
        {
            this.entity = entity;
            this.action = action;
            this.target = target;
        }
    }
}
