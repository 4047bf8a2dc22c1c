/*
 * Swaps a MeshRenderer's material when a ChangeStateMessage arrives from the configured sender,
 * choosing the material whose message text matches the incoming one.
 */
using UnityEngine;

namespace MiteTix
{
    public class ChangeMaterialReceiver : MonoBehaviour, IHandleMessage<ChangeStateMessage>
    {
        [SerializeField]
        string _sender;

        [SerializeField]
        ChangeMaterialItem[] _materials;

        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable means a disabled component receives no
        /// messages.
        /// </summary>
        void OnEnable()
        {
            Services.messageBus.Subscribe<ChangeStateMessage>(this);
        }

        void OnDisable()
        {
            Services.messageBus.Unsubscribe<ChangeStateMessage>(this);
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void OnMessage(ChangeStateMessage message)
        {
            if (message.sender != _sender) return;

            // Only the first matching item is applied; the break skips any later item with the
            // same message.
            foreach (var mat in _materials)
            {
                if (mat.message == message.message)
                {
                    // A null target means the renderer on this object; a target without a
                    // MeshRenderer is silently skipped.
                    var mr = mat.target == null ? GetComponent<MeshRenderer>() : mat.target.GetComponent<MeshRenderer>();
                    if(mr != null)
                    {
                        mr.material = mat.material;
                    }
                    break;
                }
            }
        }
    }
}
