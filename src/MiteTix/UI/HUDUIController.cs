/*
 * Drives the simulation HUD: its buttons post open requests for other panels on the message bus,
 * and it listens for player, part-collider, work-state and task-hint messages. UpdateHints
 * combines three flags (wrong-tool overhint, assembly mode and part-collider contact) into exactly
 * one visible hint, and every handler that changes a flag calls it straight after. Update shows
 * the time since Start as minutes and seconds. Start subscribes to five message types and
 * OnDestroy removes the same five, so the two lists must stay in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MiteTix.UI
{
    public class HUDUIController : MonoBehaviour,                       
                                   IHandleMessage<PlayerMessage>,       
                                   IHandleMessage<SimPartColliderMessage>,
                                   IHandleMessage<PartWorkStateChangeMessage>,
                                   IHandleMessage<TaskHintShowHintMessage>,
                                   IHandleMessage<TaskHintCloseHintMessage>
    {                                                   
        [SerializeField]
        private GameObject _hintContent;
        [SerializeField]
        private Text _timeUIText;
        [SerializeField]
        private GameObject _hintAssemblyDefault;
        [SerializeField]
        private GameObject _hintAssemblyPartCollider;
        [SerializeField]
        private GameObject _hintDisassemblyDefault;
        [SerializeField]
        private GameObject _hintDisassemblyPartCollider;
        [SerializeField]
        private GameObject _hintWrongTool;
        [SerializeField]
        private GameObject _taskHintObject;
        [SerializeField]
        private Text _taskHintText;

		/// <summary>
		/// Set when any part enters Assembly, together with _assemblyPart, and cleared only when
		/// that same part returns to Disassembly.
		/// </summary>
		private bool 		_isAssemblyMode;
		private SimPart		_assemblyPart;

		private bool		_isOverHint;
		/// <summary>
		/// True between a part-collider Enter and the next Exit; it picks the collider variant of
		/// the current mode's hint.
		/// </summary>
		private bool 		_isPartColliderEnter;

		/// <summary>
		/// Seconds since Start, summed from frame times.
		/// </summary>
		private float		_taskTime;

        #region UIController
        public void UIClickChoiseTool()                                     
        {                                                                   
			Workshop.WorkshopMessage msg = new Workshop.WorkshopMessage(gameObject, Workshop.WorkshopMessage.WorkshopAction.Open);
			Services.messageBus.Post<Workshop.WorkshopMessage>(msg);
        }

        public void UIClickChoisePart()                                     
        {                                                                   
			Warehouse.WarehouseMessage msg = new Warehouse.WarehouseMessage(gameObject, Warehouse.WarehouseMessage.WarehouseAction.Open);
			Services.messageBus.Post<Warehouse.WarehouseMessage>(msg);
        }                                                                   
                                                                            
        public void UIClickOpenManual()                                     
        {                                                                   
			ManualUIMessage msg = new ManualUIMessage(gameObject, ManualUIMessage.ManualUIAction.Open);
			Services.messageBus.Post<ManualUIMessage>(msg);
        }                                                                   
                                                                            
        public void UIClickChangeCamera()                                   
        {                                                                   
			CameraUIMessage msg = new CameraUIMessage(gameObject, CameraUIMessage.CameraUIAction.Open, null);
			Services.messageBus.Post<CameraUIMessage>(msg);
        }                                                                   
                                                                            
        public void UIClickEndOfRepair()                                    
        {                                                                   
            // The flag is set before posting, so it already holds when the summary request goes
            // out.
            ApplicationModel.isEndOfRepair = true;

            SummaryTaskControllerUIMessage msg = new SummaryTaskControllerUIMessage(SummaryTaskControllerUIMessage.Action.Open);
			Services.messageBus.Post<SummaryTaskControllerUIMessage>(msg);
        }

        public void UIClickExit()
        {
            SceneManager.LoadScene("Menu");
        }

        /// <summary>
        /// Closing goes through the bus rather than hiding _taskHintObject directly; this
        /// controller's own TaskHintCloseHintMessage handler does the hiding.
        /// </summary>
        public void UIClickCloseTaskHint()
        {
            Services.messageBus.Post<TaskHintCloseHintMessage>(new TaskHintCloseHintMessage(gameObject));
        }
        #endregion

        #region MessageHandling
        public void OnMessage(PlayerMessage message)
        {
            // Only UseWrongTool reacts; other player actions are ignored.
            if(message.action == PlayerMessage.PlayerAction.UseWrongTool)                 
            {                                                                                   
				ShowOverhintWrongTool();
            }                                                                                                                                                
        }

        public void OnMessage(SimPartColliderMessage message)
        {
            // Enter and Exit set or clear the contact flag; other actions leave the hints
            // unchanged.
            if(message.action == SimPartColliderMessage.SimPartColliderAction.Enter)             
            {                                                                                   
				_isPartColliderEnter = true;
				UpdateHints();
            }
            else if(message.action == SimPartColliderMessage.SimPartColliderAction.Exit)
            {
				_isPartColliderEnter = false;
                UpdateHints();
            }
        }

        public void OnMessage(PartWorkStateChangeMessage message)
        {
            // Any part switching to Assembly becomes the tracked part and replaces an earlier one.
            // Disassembly leaves assembly mode only when it comes from the tracked part, so
            // another part being disassembled keeps the assembly hints. Other work states are
            // ignored.
            if(message.workState == SimPart.WorkState.Assembly)
            {
				_isAssemblyMode = true;
				_assemblyPart = message.part;
                UpdateHints();
            }
            else if(message.workState == SimPart.WorkState.Disassembly && _assemblyPart != null && _assemblyPart.Equals(message.part)) 
            {
                _isAssemblyMode = false;
                _assemblyPart = null;
                UpdateHints();
            }
        }

        public void OnMessage(TaskHintShowHintMessage message)
        {
            // Overwrites the text of any hint already shown; no queue is kept.
            _taskHintText.text = message.text;
            _taskHintObject.SetActive(true);
        }

        public void OnMessage(TaskHintCloseHintMessage message)
        {
            _taskHintObject.SetActive(false);
        }
        #endregion

        #region MonoBehaviour
        // Use this for initialization
        void Start()
        {
            // All flags are still false here, so this first call shows the default disassembly
            // hint. The task hint starts hidden until a show message arrives.
            UpdateHints();
			_taskTime = 0;
            _taskHintObject.SetActive(false);
			Services.messageBus.Subscribe<PlayerMessage>(this);
			Services.messageBus.Subscribe<SimPartColliderMessage>(this);
			Services.messageBus.Subscribe<PartWorkStateChangeMessage>(this);
			Services.messageBus.Subscribe<TaskHintShowHintMessage>(this);
			Services.messageBus.Subscribe<TaskHintCloseHintMessage>(this);
        }

        // Update is called once per frame
        void Update() 
        {
            // With _taskTime = 125.7, seconds = floor(125.7 % 60) = 5 and minutes = floor(2.095) =
            // 2, which shows as 02:05. The 00 format pads to two digits but does not cap them, so
            // 100 minutes shows 100:00.
            _taskTime += Time.deltaTime;
            int seconds = Mathf.FloorToInt(_taskTime % 60);
            int minutes = Mathf.FloorToInt(_taskTime / 60);
            _timeUIText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }

        void OnDestroy()
        {
            Services.messageBus.Unsubscribe<PartWorkStateChangeMessage>(this);
			Services.messageBus.Unsubscribe<SimPartColliderMessage>(this);
			Services.messageBus.Unsubscribe<PlayerMessage>(this);
			Services.messageBus.Unsubscribe<TaskHintShowHintMessage>(this);
			Services.messageBus.Unsubscribe<TaskHintCloseHintMessage>(this);
        }
        #endregion

        #region Private Functions
        private void UpdateHints()
		{
            // Every child of _hintContent is hidden first, so only the single hint chosen below
            // stays visible.
            foreach(Transform child in _hintContent.transform)
            {
                child.gameObject.SetActive(false);
            }

			// The wrong-tool hint outranks everything. Otherwise the mode chooses assembly or
			// disassembly hints, and the collider flag chooses the variant.
			if(_isOverHint)
			{
				_hintWrongTool.SetActive(true);
			}
			else if(_isAssemblyMode)
			{
				if(_isPartColliderEnter)
				{
					_hintAssemblyPartCollider.SetActive(true);
				}
				else
				{
					_hintAssemblyDefault.SetActive(true);
				}

			}
			else
			{
                if (_isPartColliderEnter)
                {
					_hintDisassemblyPartCollider.SetActive(true);
                }
                else
                {
					_hintDisassemblyDefault.SetActive(true);
                }
			}
		}


        private void ShowOverhintWrongTool()
        {
			_isOverHint = true;
			UpdateHints();
			// Invoke runs the hide after three seconds. Each wrong-tool message schedules its own
			// hide and none is cancelled, so a second message within three seconds is cleared when
			// the first pending hide runs.
			Invoke("HideOverhintWrongTool", 3);
        }

		private void HideOverhintWrongTool()
		{
			_isOverHint = false;
			UpdateHints();
		}
        #endregion
    }


	/// <summary>
	/// Carries the text that the handler writes into _taskHintText before it shows the task hint
	/// panel.
	/// </summary>
	public class TaskHintShowHintMessage
	{
        public TaskHintShowHintMessage(string text)
		{
            this.text = text;
		}

        public string text { get; private set;}
	}

	/// <summary>
	/// Carries the sending object; the handler above ignores it and only hides the task hint.
	/// </summary>
	public class TaskHintCloseHintMessage
	{
		public TaskHintCloseHintMessage(GameObject entity)
		{
            this.entity = entity;
		}

        public GameObject entity { get; private set; }
	}
}
