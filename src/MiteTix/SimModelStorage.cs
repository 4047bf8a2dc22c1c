/*
 * Deactivates its own GameObject on Start, then posts one bind-storage SimModelMessage on the bus
 * carrying that GameObject and the configured model id. The model property has a public setter and
 * is not assigned here. The preview sprite and part name are only exposed for reading.
 */
using UnityEngine;

namespace MiteTix
{
    public class SimModelStorage : MonoBehaviour
    {
        [SerializeField]
        private string _modelId;
        [SerializeField]
        private Sprite _fullSizePreview;
        [SerializeField]
        private string _partFullName;
        private ISimModel _model;

        public ISimModel model { get { return _model; } set { _model = value; } }
        public Sprite fullSizePreview { get { return _fullSizePreview; } }
        public string partFullName { get { return _partFullName; } }

        private void Start()
        {
            // Magazyn po inicjalizacji ma nie być widoczny
            gameObject.SetActive(false);
            // The post still runs after deactivation, because SetActive(false) does not stop the
            // method that is already running.
            SayHelloToModel();
        }

        private void SayHelloToModel()
        {
            // Model jest nadrzędny, nie Part
            SimModelMessage message = new SimModelMessage(gameObject, SimModelMessage.SimModelAction.BindStorage, _modelId);
            Services.messageBus.Post(message);
        }
    }
}
