/*
 * Builds and shows the end-of-session summary panel when a SummaryTaskControllerUIMessage arrives.
 * Open lists the configured tasks with their done or undone state from TaskController,
 * OpenAsAccident first adds an electrocution row, and BackToMenu loads the Menu scene. Each row is
 * an instance of the summary item prefab, parented under the scroll content and filled through
 * SummaryTaskItemUI. The back button posts through the message bus rather than loading the scene
 * itself, so every subscriber to the message hears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MiteTix.UI
{
    public class SummaryTaskControllerUI : MonoBehaviour, IHandleMessage<SummaryTaskControllerUIMessage>
    {

        [SerializeField]
        public GameObject _summaryTaskUI;
        [SerializeField]
        public GameObject _summaryTaskViewportUI;
        [SerializeField]
        public GameObject _summaryTaskContentUI;
        [SerializeField]
        public GameObject _accidentItem;

        /// <summary>
        /// Must carry a SummaryTaskItemUI component, since each row is filled through it.
        /// </summary>
        [SerializeField]
        public GameObject _summaryItemPrefab;

        public void UIClickBackToMenu()
        {
            SummaryTaskControllerUIMessage message = new SummaryTaskControllerUIMessage(SummaryTaskControllerUIMessage.Action.BackToMenu);
            Services.messageBus.Post(message);
        }

        public void OnMessage(SummaryTaskControllerUIMessage message)
        {
            if (message.action == SummaryTaskControllerUIMessage.Action.Open)
            {
                MakeSummaryTaskList();
                _summaryTaskUI.SetActive(true);
            }
            else if(message.action == SummaryTaskControllerUIMessage.Action.OpenAsAccident)
            {
                // The accident row is created first, so it sits above the task rows in the
                // content's child order.
                MakeSummaryElectrocuted();
                MakeSummaryTaskList();
                _summaryTaskUI.SetActive(true);
            }
            else if (message.action == SummaryTaskControllerUIMessage.Action.BackToMenu)
            {
                // The scene is loaded by name, so "Menu" must be in the build's scene list.
                SceneManager.LoadScene("Menu");
            }
            else
            {
                Debug.LogError("Dopisz baranku obsługę akcji!");
            }
        }

        // Use this for initialization
        private void Start()
        {
            _summaryTaskUI.SetActive(false);
            // Enabling the Mask clips rows to the viewport when the list grows longer than it.
            _summaryTaskViewportUI.GetComponent<Mask>().enabled = true;

            Services.messageBus.Subscribe<SummaryTaskControllerUIMessage>(this);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<SummaryTaskControllerUIMessage>(this);
        }

        private void MakeSummaryElectrocuted()
        {
            GameObject newSummaryTaskItem = Instantiate(_summaryItemPrefab);
            newSummaryTaskItem.transform.SetParent(_summaryTaskContentUI.transform);
            // Reset to unit scale after parenting, since SetParent keeps the world transform and
            // can leave a changed local scale under a scaled canvas.
            newSummaryTaskItem.transform.localScale = Vector3.one;
            SummaryTaskItemUI taskSummaryItem = newSummaryTaskItem.GetComponent<SummaryTaskItemUI>();
            taskSummaryItem.subjectText.text = Config.instance.ElectrocutedSummarySubject;
            taskSummaryItem.infoText.text = Config.instance.ElectrocutedSummaryInfo;
            taskSummaryItem.iconProgressDone.SetActive(false);
            taskSummaryItem.iconProgressUndone.SetActive(false);
            // Only the stop icon is shown and the number is hidden, which sets the accident apart
            // from the numbered task rows.
            taskSummaryItem.iconProgressStop.SetActive(true);
            taskSummaryItem.iconProgressText.gameObject.SetActive(false);
        }

        private void MakeSummaryTaskList()
        {
            TaskModel taskModel;
            // Counts only the rows actually created, so the numbers stay consecutive. Example:
            // tasks A, B and C are enumerated in that order and only B has Summary false, so A is
            // numbered 1 and C is numbered 2.
            int itemCounter = 1;

            // Reads the state TaskController built in its Start, so the summary needs a
            // TaskController that has started.
            foreach (KeyValuePair<string, bool> taskState in TaskController.instance.taskCompleted)
            {
                // Ids not found in the config produce no row.
                if (Config.instance.TryGetTaskById(taskState.Key, out taskModel))
                {
                    if (taskModel.Summary == false) continue;

                    GameObject newSummaryTaskItem = Instantiate(_summaryItemPrefab);
                    newSummaryTaskItem.transform.SetParent(_summaryTaskContentUI.transform);
                    newSummaryTaskItem.transform.localScale = Vector3.one;
                    SummaryTaskItemUI taskSummaryItem = newSummaryTaskItem.GetComponent<SummaryTaskItemUI>();
                    taskSummaryItem.subjectText.text = taskState.Value ? taskModel.SummaryDone : taskModel.SummaryUndone;
                    taskSummaryItem.infoText.text = taskModel.SummaryInfo;
                    taskSummaryItem.iconProgressDone.SetActive(taskState.Value);
                    taskSummaryItem.iconProgressUndone.SetActive(!taskState.Value);
                    taskSummaryItem.iconProgressStop.SetActive(false);
                    taskSummaryItem.iconProgressText.gameObject.SetActive(true);
                    taskSummaryItem.iconProgressText.text = itemCounter.ToString();

                    itemCounter++;
                }
            }
        }
    }

    public class SummaryTaskControllerUIMessage
    {
        public enum Action
        {
            Open,
            OpenAsAccident,
            BackToMenu
        }

        public SummaryTaskControllerUIMessage(Action action)
        {
            this.action = action;
        }

        public Action action { get; private set; }
    }
}
