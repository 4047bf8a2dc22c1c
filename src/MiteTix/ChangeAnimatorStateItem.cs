using System;
using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// The Animator value that SimMessageReceiver sets on the target (or its own object) for a message.
    /// </summary>
    [Serializable]
    public class ChangeAnimatorStateItem
    {
        public string message;
        public GameObject target;
        public SimMessageReceiver.AnimatorPropType animatorPropType;
        public string animatorPropName;
        public string animatorPropValue;
    }
}
