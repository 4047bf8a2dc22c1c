/*
 * Runs the warehouse screen where the player picks a stored part and installs it. WarehouseMessage
 * Open and Close show or hide the screen. Clicking a part fills a preview with its image and full
 * name, and Take installs the previewed model if its part allows assembly. After a successful take
 * the screen closes through the message bus, so other listeners to WarehouseMessage see it too. A
 * welcome dialog shows at start, and a separate dialog explains a refused installation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MiteTix.Warehouse
{
    public class WarehouseMessage
    {
        public enum WarehouseAction
        {
            Open,
            Close,
            Take
        }

        public WarehouseMessage(GameObject entity, WarehouseAction action)
        {
            this.entity = entity;
            this.action = action;
        }

        public GameObject entity { get; private set; }
        public WarehouseAction action { get; private set; }
    }


    public class WarehouseController : MonoBehaviour, IHandleMessage<WarehouseMessage>
    {
        [SerializeField]
        private GameObject _warehouseUI;
        [SerializeField]
        private GameObject _welcomeDialogUI;
        [SerializeField]
        private GameObject _cantAssemblyDialogUI;
        [SerializeField]
        private GameObject _partsReviewUI;
        [SerializeField]
        private GameObject _partsReviewImageUI;
        [SerializeField]
        private GameObject _partsReviewPartNameUI;

        //aktualny SimModelStorage[UI] użytkownika - używany w celu wyświetlenia szczegółowych info o elemencie
        private SimModelStorage _currentModel;

        public void UIClickClose()
        {
            WarehouseMessage message = new WarehouseMessage(gameObject, WarehouseMessage.WarehouseAction.Close);
            Services.messageBus.Post(message);
        }

        public void UIClickPart()
        {
            // The clicked button is read from the EventSystem selection. A selected object without
            // SimModelStorage hides the preview.
            _currentModel = EventSystem.current.currentSelectedGameObject.GetComponent<SimModelStorage>();
            if (_currentModel == null)
            {
                _partsReviewUI.SetActive(false);
                return;
            }

            _partsReviewUI.SetActive(true);

            //wyświetlanie obrazka
            Image img = _partsReviewImageUI.GetComponent<Image>();
            img.sprite = _currentModel.fullSizePreview;

            //wyświetlanie nazywki
            Text txt = _partsReviewPartNameUI.GetComponent<Text>();
            txt.text = _currentModel.partFullName;
        }

        /// <summary>
        /// Needs a part chosen with UIClickPart since the warehouse last opened, because opening
        /// clears _currentModel.
        /// </summary>
        public void UIClickTake()
        {
            //sprawdzenie czy można taki element zainstalować
            if (_currentModel.model.part.CanAssembly())
            {
                // On success the model is assembled and the whole warehouse closes. On refusal the
                // screen stays open behind the dialog.
                _currentModel.model.Assembly();
                WarehouseMessage message = new WarehouseMessage(gameObject, WarehouseMessage.WarehouseAction.Close);
                Services.messageBus.Post(message);
            }
            else
            {
                _cantAssemblyDialogUI.SetActive(true);
            }
        }

        public void UIClickWelcomeInfoClose()
        {
            _welcomeDialogUI.SetActive(false);
        }

        public void UIClickCantAssemblyDialogClose()
        {
            _cantAssemblyDialogUI.SetActive(false);
        }

        public void OnMessage(WarehouseMessage message)
        {
            if (message.action == WarehouseMessage.WarehouseAction.Open)
            {
                OpenWarehouse();
            }
            else if (message.action == WarehouseMessage.WarehouseAction.Close)
            {
                CloseWarehouse();
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        // Use this for initialization
        private void Start()
        {
            _warehouseUI.SetActive(false);
            // The welcome dialog is visible from scene start, even before the warehouse opens,
            // until UIClickWelcomeInfoClose hides it.
            _welcomeDialogUI.SetActive(true);
            _cantAssemblyDialogUI.SetActive(false);

            Services.messageBus.Subscribe<WarehouseMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<WarehouseMessage>(this);
        }

        private void OpenWarehouse()
        {
            _warehouseUI.SetActive(true);
            // Each opening starts with the preview hidden and no part chosen.
            _partsReviewUI.SetActive(false);
            _currentModel = null;
        }

        private void CloseWarehouse()
        {
            _warehouseUI.SetActive(false);
        }
    }
}
