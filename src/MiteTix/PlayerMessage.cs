/*
 * Payload that Player posts on the message bus, with properties set only by the constructor. For
 * UseWrongTool and UseCorrectTool, value is the selected tool; for SuggestedTool, it is the part's
 * own tool.
 */
using UnityEngine;

namespace MiteTix
{
	public class PlayerMessage
	{
		#region Public Properties
        public Player player { get; private set; }
        public PlayerAction action { get; private set; }
        public string value { get; private set; }
		#endregion

		#region Public Types
        public enum PlayerAction
        {
            UseWrongTool,
            UseCorrectTool,
            SuggestedTool
        }
		#endregion


        public PlayerMessage(Player player, PlayerMessage.PlayerAction action, string value)
        {
            this.player = player;
            this.action = action;
            this.value = value;
        }
	}

}
