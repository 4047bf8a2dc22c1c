/*
 * Immutable notification that pairs a sending object with a sender name and a message string;
 * receivers such as ChangeMaterialReceiver filter on both strings.
 */
using UnityEngine;

namespace MiteTix
{
    public class ChangeStateMessage
    {
        public GameObject entity { get; private set; }

        public string sender { get; private set; }

        public string message { get; private set; }

        public ChangeStateMessage(GameObject entity, string sender, string message)
        {
            this.entity = entity;
            this.sender = sender;
            this.message = message;
        }
    }
}
