using MiteTix.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MiteTix.Workshop
{
    /// <summary>
    /// Message to open or close the workshop, with the sending object.
    /// </summary>
    public class WorkshopMessage
    {
        public enum WorkshopAction
        {
            Open,
            Close
        }

        public WorkshopMessage(GameObject entity, WorkshopAction action)
        {
            this.entity = entity;
            this.action = action;
        }

        public GameObject entity { get; private set; }
        public WorkshopAction action { get; private set; }
    }


    /// <summary>
    /// Tool panel message; toolId names the tool for TakeTool.
    /// </summary>
    public class WorkshopToolInfoMessage
    {
        public enum WorkshopToolInfoAction
        {
            Open,
            Close,
            TakeTool
        }

        public WorkshopToolInfoMessage(GameObject entity, WorkshopToolInfoAction action, string toolId)
        {
            this.entity = entity;
            this.action = action;
            this.toolId = toolId;
        }

        public GameObject entity { get; private set; }
        public WorkshopToolInfoAction action { get; private set; }
        public string toolId { get; private set; }
    }
}
