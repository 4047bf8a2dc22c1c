/*
 * Exit button handler that posts an ApplicationQuit SimMessage, with this object as sender,
 * instead of quitting itself.
 */
using UnityEngine;

/**
 * Kontroluje przycisk wyjścia z gry.
 */

namespace MiteTix
{
	public class GUIExitButton :  MonoBehaviour
	{
		public void ExitButtonClick()
		{
			SimMessage msg = new SimMessage(gameObject, SimMessage.Action.ApplicationQuit);
			Services.messageBus.Post<SimMessage>(msg); 
		}
	}
}
