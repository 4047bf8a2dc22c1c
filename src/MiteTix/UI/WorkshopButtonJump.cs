using UnityEngine;

namespace MiteTix.UI
{
    /// <summary>
    /// Plays the UIJump clip whenever the player is told to fetch another tool; the clip must exist on the Animation
    /// component.
    /// </summary>
    [RequireComponent(typeof(Animation))]
    public class WorkshopButtonJump : MonoBehaviour, IHandleMessage<PlayerMessage>
    {
        private Animation _animation;

        public void OnMessage(PlayerMessage message)
        {
            if (message.action == PlayerMessage.PlayerAction.SuggestedTool)
            {
                _animation.CrossFade("UIJump");
            }
        }

        /// <summary>
        /// Fetched in Awake so the component is ready before messages arrive after Start.
        /// </summary>
        private void Awake()
        {
            _animation = GetComponent<Animation>();
        }

        void Start()
        {
            Services.messageBus.Subscribe<PlayerMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<PlayerMessage>(this);
        }
    }
}
