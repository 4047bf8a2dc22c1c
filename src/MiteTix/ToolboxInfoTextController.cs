/*
 * Shows the upper-cased name of a ToolBoxInfoMessage's entity in the Text on its own GameObject,
 * and hides the text on Hide. WorkshopController sends Show with the clicked tool button, so the
 * label reads that tool's name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiteTix
{
    public class ToolboxInfoTextController : MonoBehaviour, IHandleMessage<ToolBoxInfoMessage>
    {

        private Text _text;

        public void OnMessage(ToolBoxInfoMessage message)
        {
            if (message.action == ToolBoxInfoMessage.InfoAction.Show)
            {
                _text.text = message.entity.name.ToUpper();
                _text.enabled = true;
            }
            else if (message.action == ToolBoxInfoMessage.InfoAction.Hide)
            {
                _text.enabled = false;
            }
            else
            {
                Debug.LogError("Nieznana wartość!");
            }
        }

        // Use this for initialization
        void Start()
        {
            _text = GetComponent<Text>();
            // Stays hidden until the first Show message arrives.
            _text.enabled = false;
            Services.messageBus.Subscribe<ToolBoxInfoMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<ToolBoxInfoMessage>(this);
        }
    }
}
