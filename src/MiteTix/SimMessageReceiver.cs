/*
 * Drives Animator parameters from string messages. While enabled it is subscribed to
 * ChangeStateMessage on the message bus, and a message whose sender equals _sender applies every
 * _channels entry whose message string matches. Start applies the entries matching _startChannel
 * the same way. Each entry sets one bool, int or float parameter, parsed from its string value, on
 * its own target or on this object's Animator.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace MiteTix
{
	public class SimMessageReceiver : MonoBehaviour, IHandleMessage<ChangeStateMessage>
	{
		#region SerializeField members
        [SerializeField] private string _sender;
        [SerializeField] private string _startChannel;
        [SerializeField] private ChangeAnimatorStateItem[] _channels;
		#endregion

        private Animator _animator;

        #region IHandleMessage
        /// <summary>
        /// The sender is checked first, so only the configured sender has any effect. Every
        /// matching channel is then applied in array order, so later entries win when they set the
        /// same parameter.
        /// </summary>
        public void OnMessage(ChangeStateMessage message)
        {
            if (message.sender != _sender)
            {
                return;
            }

            foreach (ChangeAnimatorStateItem channel in _channels )
            {
                if (channel.message == message.message)
                {
                    SetChannel(channel);
                }
            }
        }
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            // Cached once in Awake; it may be null, which SetChannel reports only for a channel
            // without a target.
            _animator = GetComponent<Animator>();
        }

        private void Start()
        {
            foreach (ChangeAnimatorStateItem channel in _channels )
            {
                if (channel.message == _startChannel)
                {
                    SetChannel(channel);
                }
            }
        }

        /// <summary>
        /// Subscription follows the enable state, so a disabled or destroyed object receives no
        /// messages.
        /// </summary>
        private void OnEnable()
        {
            Services.messageBus.Subscribe<ChangeStateMessage>(this);
        }

        private void OnDisable()
        {
            Services.messageBus.Unsubscribe<ChangeStateMessage>(this);
        }
        #endregion

        #region Private
        /// <summary>
        /// Picks the channel target's Animator, or this object's when there is no target, then
        /// parses animatorPropValue according to animatorPropType and sets animatorPropName. Any
        /// missing Animator or failed parse is logged and nothing is set.
        /// </summary>
        private void SetChannel(ChangeAnimatorStateItem channel)
        {
            Animator _current;
            if (channel.target != null)
            {
                _current = channel.target.GetComponent<Animator>();

                if (_current == null)
                {
                    Debug.LogError("[" + name + "] Target z Channel [" + channel.message + "] nie ma komponentu Animator!");
                    return;
                }
            }
            else
            {
                if (_animator == null)
                {
                    Debug.LogError("[" + name + "] Brakuje komponentu Animator!");
                    return;
                }

                _current = _animator;
            }

            if (channel.animatorPropType == AnimatorPropType.Boolean)
            {
                bool _boolVal;
                // bool.TryParse ignores case, so "true" and "False" both parse, but "1" does not.
                if (bool.TryParse(channel.animatorPropValue, out _boolVal))
                {
                    _current.SetBool(channel.animatorPropName, _boolVal);
                }
                else
                {
                    Debug.LogError("[" + name + "] Niepoprawna wartość w animationPropValue lub błędny typ!");
                }
            }
            else if ( channel.animatorPropType == AnimatorPropType.Float)
            {
                float _floatVal;
                // Uses the invariant culture, so "0.5" parses and "0,5" does not, whatever the
                // device locale is.
                if (float.TryParse(channel.animatorPropValue, NumberStyles.Float, CultureInfo.InvariantCulture, out _floatVal))
                {
                    _current.SetFloat(channel.animatorPropName, _floatVal);
                }
                else
                {
                    Debug.LogError("[" + name + "] Niepoprawna wartość w animationPropValue lub błędny typ!");
                }
            }
            else if ( channel.animatorPropType == AnimatorPropType.Integer)
            {
                int _intVal;
                if (int.TryParse(channel.animatorPropValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out _intVal))
                {
                    _current.SetInteger( channel.animatorPropName, _intVal);
                }
                else
                {
                    Debug.LogError("[" + name + "] Niepoprawna wartość w animationPropValue lub błędny typ!");
                }
            }

        }

        public enum AnimatorPropType {
            Boolean,
            Integer,
            Float
        }
        #endregion
    }


}
