/*
 * Carries one manual action from the UI buttons to bus subscribers, along with the GameObject that
 * posted it.
 */
using UnityEngine;

namespace MiteTix.UI
{
	public class ManualUIMessage
	{
		public enum ManualUIAction
		{
			Open = 0,
			Close,
			NextPage,
			PrevPage,
			OpenOnTask,
		}

		public ManualUIMessage(GameObject entity, ManualUIAction action)
		{
			this.entity = entity;
			this.action = action;
		}

		public GameObject entity { get; private set; }
		public ManualUIAction action { get; private set; }
	}
}
