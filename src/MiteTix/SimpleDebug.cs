/*
 * An empty component with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{
    public class SimpleDebug : MonoBehaviour
    {
    }
}
