using UnityEngine;

namespace MiteTix
{
    public class ChangeToolMessage
    {
        // 操作对象: Assembly-SimPart
        public GameObject entity { get; private set; }

        // 切换到的工具名称，如“Hand" "Screwdriver"
        public string toolName { get; private set; }

        public ChangeToolMessage(GameObject entity, string toolName)
        {
            this.entity = entity;
            this.toolName = toolName;
        }
    }
}
