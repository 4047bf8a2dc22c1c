/*
 * Carries no data; an instance conveys only its type.
 */
using UnityEngine;

namespace MiteTix
{
    public class PartRemovableStatusChangeMessage
    {
        public PartRemovableStatusChangeMessage()
        {
            
        }
    }
}
