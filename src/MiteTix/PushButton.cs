/*
 * Clickable button that shifts itself from its rest position along one axis on mouse down and
 * posts a ChangeStateMessage with the configured sender and message text. It returns to rest on
 * mouse up.
 */
using UnityEngine;

namespace MiteTix
{
    /// <summary>
    /// Unity only sends OnMouseDown and OnMouseUp to objects that have a collider.
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public class PushButton : MonoBehaviour
    {
        public enum PushAxis
        {
            X,
            Y,
            Z,
        }

        [SerializeField]
        PushAxis _pushAxis;

        // 0 is the rest position, 1 moves the button by its full size along the axis
        [SerializeField, Range(-1, 1)]
        float _strength = 0.5f;

        [SerializeField]
        string _sender;

        [SerializeField]
        string _message;

        Vector3 _restPosition;

        // Use this for initialization
        void Start()
        {
            // The rest position is captured once, in world space, so if the button moves after
            // Start it jumps back to this point when pressed.
            _restPosition = transform.position;
        }

        void OnMouseDown()
        {
            // The press needs a MeshRenderer on this same object to measure its size.
            var mesh = GetComponent<MeshRenderer>();
            Vector3 offset = Vector3.zero;
            if (_pushAxis == PushAxis.X)
            {
                // The offset is the world-space bounds width times _strength: bounds 0.2 wide at
                // strength 0.5 move the button 0.1, and a negative strength pushes it the other
                // way.
                offset = new Vector3((mesh.bounds.max.x - mesh.bounds.min.x) * _strength, 0f, 0f);
            }
            else if (_pushAxis == PushAxis.Y)
            {
                offset = new Vector3(0f, (mesh.bounds.max.y - mesh.bounds.min.y) * _strength, 0f);
            }
            else if (_pushAxis == PushAxis.Z)
            {
                offset = new Vector3(0f, 0f, (mesh.bounds.max.z - mesh.bounds.min.z) * _strength);
            }
            else
            {
                Debug.LogError("Unknown status!");
            }

            var position = _restPosition + offset;
            transform.position = position;

            var message = new ChangeStateMessage(gameObject, _sender, _message);
            Services.messageBus.Post<ChangeStateMessage>(message);
        }

        void OnMouseUp()
        {
            transform.position = _restPosition;
        }
    }
}
