using UnityEngine;

/**
 * Kontroluje przycisk powrotu do głównego GUI.
 */
namespace MiteTix
{
	public class GUIBackButtonController : MonoBehaviour, IHandleMessage<ToolboxMessage>
	{
		public void OnMessage(ToolboxMessage message)
		{
			// Shown only while the toolbox is open; any other toolbox action hides the button.
			gameObject.SetActive(message.action == ToolboxMessage.Action.Open);
		}

		// Use this for initialization
		void Start()
		{
			// Starts hidden until the first toolbox open message arrives.
			gameObject.SetActive(false);
			Services.messageBus.Subscribe<ToolboxMessage>(this);
		}

		void OnDestroy()
		{
			Services.messageBus.Unsubscribe<ToolboxMessage>(this);
		}
	}
}
