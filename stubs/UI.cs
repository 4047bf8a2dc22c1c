// Stand-in for the game engine (not the engine itself): UI components, the event system and UnityEvent.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get; private set; }

		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

		// True in the frame the host clicks a UI button.
		public bool IsPointerOverGameObject() { return Input.overUI; }

		void OnEnable() { current = this; }
		/// <summary>
		/// Disabling the current system leaves current null in this stub even when another
		/// EventSystem is enabled, unlike Unity, where current falls back to another enabled one.
		/// </summary>
		void OnDisable() { if (current == this) current = null; }
	}
}

namespace UnityEngine.UI
{
	public class Text : UIBehaviour
	{
		[field: SerializeField] public string text { get; set; } = "";
	}

	public class Image : UIBehaviour
	{
		[SerializeField] float m_FillAmount = 1;
		[field: SerializeField] public Sprite sprite { get; set; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0, 1); }
	}

	public class InputField : UIBehaviour
	{
		[field: SerializeField] public string text { get; set; } = "";
	}

	public class Button : UIBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		[field: SerializeField] public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Mask : UIBehaviour { }
}
