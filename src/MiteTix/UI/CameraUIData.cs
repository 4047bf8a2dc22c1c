/*
 * Holds the camera name, set in the inspector, that a UI button refers to.
 */
using UnityEngine;

namespace MiteTix.UI
{
    public class CameraUIData : MonoBehaviour
    {
        [SerializeField]
        private string _targetCameraName;

        public string targetCameraName { get { return _targetCameraName; } }
    }
}
