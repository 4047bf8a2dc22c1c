/*
 * Creates the shared MessageBus in Awake unless one already exists, so components that subscribe
 * in Start find it.
 */
using UnityEngine;

namespace MiteTix
{
    public class ServicesInitializer : MonoBehaviour
    {
        private void Awake()
        {
            if (Services.messageBus == null)
                Services.messageBus = new MessageBus();
        }
    }
}
