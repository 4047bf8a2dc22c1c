/*
 * Maps a camera button index to a named camera and posts a Change request for that camera on the
 * message bus.
 */
using UnityEngine;

/**
 * Kontroluje GUI zmiany kamer.
 */

namespace MiteTix
{
	public class GUISwitchCam : MonoBehaviour
	{
		/// <summary>
		/// Indices 1, 2 and 3 select the MRI, Computer and Power cameras, so SwitchToCam(2) posts
		/// Change with "Computer Camera". Any other index only logs an error and posts nothing.
		/// </summary>
		public void SwitchToCam(int index)
		{
			if(index == 1)
			{
				ChangeCameraMessage msg = new ChangeCameraMessage(gameObject, ChangeCameraMessage.MessageAction.Change, "MRI Camera");
				Services.messageBus.Post<ChangeCameraMessage>(msg);
			}
			else if (index == 2)
			{
				ChangeCameraMessage msg = new ChangeCameraMessage(gameObject, ChangeCameraMessage.MessageAction.Change, "Computer Camera");
				Services.messageBus.Post<ChangeCameraMessage>(msg);
			}
			else if (index == 3)
			{
                ChangeCameraMessage msg = new ChangeCameraMessage(gameObject, ChangeCameraMessage.MessageAction.Change, "Power Camera");
				Services.messageBus.Post<ChangeCameraMessage>(msg);
			}
			else
			{
				Debug.LogError("Nieznana kamera!");
			}
		}
	}
}
