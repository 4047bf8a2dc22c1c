using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// SimController stores toolName as its current tool without checking it.
    /// </summary>
    public class ChangeToolMessage
    {
        // The sending object
        public GameObject entity { get; private set; }

        // The name of the new tool, e.g. "Hand" or "Screwdriver"
        public string toolName { get; private set; }

        public ChangeToolMessage(GameObject entity, string toolName)
        {
            this.entity = entity;
            this.toolName = toolName;
        }
    }
}
