/*
 * Drives a paged manual panel through the message bus. Button click handlers post ManualUIMessage
 * objects instead of changing the UI directly, and OnMessage applies each action once Start has
 * subscribed this component. The shared _currentPageIndex picks which child of _contentUI is
 * visible. SetPage hides every other child and enables the previous and next buttons only when a
 * further page exists.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace MiteTix.UI
{
	public class ManualUIController : MonoBehaviour, IHandleMessage<ManualUIMessage>
	{
		[SerializeField] private GameObject _manualUI;
		[SerializeField] private GameObject _infoDialogUI;
		[SerializeField] private GameObject _contentUI;
		[SerializeField] private GameObject _startButtonUI;
		[SerializeField] private GameObject _closeButtonUI;
		[SerializeField] private GameObject _prevButtonUI;
		[SerializeField] private GameObject _nextButtonUI;

		private int _currentPageIndex;

		public void UIClickClose()
		{
			// Posting instead of calling CloseManual lets any subscriber react, and this
			// controller handles the message in OnMessage.
			ManualUIMessage message = new ManualUIMessage(gameObject, ManualUIMessage.ManualUIAction.Close);
			Services.messageBus.Post(message);
		}
		public void UIClickNextPage()
		{
			ManualUIMessage message = new ManualUIMessage(gameObject, ManualUIMessage.ManualUIAction.NextPage);
			Services.messageBus.Post(message);
		}
		public void UIClickPrevPage()
		{
			ManualUIMessage message = new ManualUIMessage(gameObject, ManualUIMessage.ManualUIAction.PrevPage);
			Services.messageBus.Post(message);
		}

		public void OnMessage(ManualUIMessage message)
		{
			if (message.action == ManualUIMessage.ManualUIAction.Open)
			{
				OpenManual();
			}
			else if (message.action == ManualUIMessage.ManualUIAction.Close)
			{
				CloseManual();
			}
			else if (message.action == ManualUIMessage.ManualUIAction.NextPage)
			{
				NextPage();
			}
			else if (message.action == ManualUIMessage.ManualUIAction.PrevPage)
			{
				PrevPage();
			}
			else if (message.action == ManualUIMessage.ManualUIAction.OpenOnTask)
			{
				// Opens the manual like Open but then restores the start-button layout that Start
				// uses, instead of showing the close button.
				OpenManual();
				_startButtonUI.SetActive(true);
				_closeButtonUI.SetActive(false);
			}
			else
			{
				Debug.LogError("Dopisz baranku obsługę akcji!");
			}
		}

		/// <summary>
		/// Must run before any message arrives, because only this method shows the first page and
		/// subscribes to the bus.
		/// </summary>
		private void Start()
		{
			_currentPageIndex = 0;
			SetPage(_currentPageIndex);
			_manualUI.SetActive(true);
			_startButtonUI.SetActive(true);
			_closeButtonUI.SetActive(false);

			Services.messageBus.Subscribe(this);
		}
		private void OnDestroy()
		{
			Services.messageBus.Unsubscribe(this);
		}

		private void SetPage(int index)
		{
			foreach (Transform t in _contentUI.transform)
			{
				t.gameObject.SetActive(false);
			}
			if (index >= 0)
				_contentUI.transform.GetChild(index).gameObject.SetActive(true);
			// With three pages, index 0 disables the previous button, and index 2 disables the
			// next button because 2 < 2 fails.
			_prevButtonUI.GetComponent<Button>().interactable = _currentPageIndex > 0;
			_nextButtonUI.GetComponent<Button>().interactable = _currentPageIndex < _contentUI.transform.childCount - 1;
		}

		private void OpenManual()
		{
			_manualUI.SetActive(true);
			_startButtonUI.SetActive(false);
			_closeButtonUI.SetActive(true);
		}
		private void CloseManual()
		{
			_manualUI.SetActive(false);
		}
		private void NextPage()
		{
			_currentPageIndex++;
			// Clamps the index to the last child, so clicking next on the last page only redraws
			// it.
			if (_currentPageIndex >= _contentUI.transform.childCount)
				_currentPageIndex = _contentUI.transform.childCount - 1;
			SetPage(_currentPageIndex);
		}
		private void PrevPage()
		{
			_currentPageIndex--;
			if (_currentPageIndex < 0)
				_currentPageIndex = 0;
			SetPage(_currentPageIndex);
		}
	}
}
