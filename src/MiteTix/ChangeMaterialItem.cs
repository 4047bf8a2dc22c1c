using System;
using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// The material that ChangeMaterialReceiver puts on the target (or its own object) for a message.
    /// </summary>
    [Serializable]
    public class ChangeMaterialItem
    {
        public string message;
        public GameObject target;
        public Material material;
    }
}
