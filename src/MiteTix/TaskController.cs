/*
 * Drives a chain of tasks read from Config. Each task lists WaitFor options, and each option is a
 * set of expected part states plus the id of the next task. The first option whose states all
 * match SimController completes the task and moves to its successor. Run follows completed tasks
 * in one pass, marks them in taskCompleted, raises ApplicationModel.score, and then arms a
 * coroutine that posts the task's hint after a delay. Part state changes, and hint-close messages
 * from other senders, cancel that coroutine and re-run the current task.
 */
using MiteTix.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiteTix
{
    public class TaskController : MonoBehaviour, IHandleMessage<ChangeStateMessage>, IHandleMessage<PartAccessStateChangeMessage>, IHandleMessage<TaskHintCloseHintMessage>
    {

        /// <summary>
        /// Index into Config.instance.tasks that Start runs first.
        /// </summary>
        public static readonly int FIRST_TASK = 0;

        private static TaskController _instance;
        public static TaskController instance
        {
            get
            {
                return _instance;
            }
        }

        private bool _isFinished;
        private int _currentTaskIndex;
        /// <summary>
        /// Keyed by task Id, with one entry per configured task; SummaryTaskControllerUI reads it
        /// to list done and undone tasks.
        /// </summary>
        private Dictionary<string, bool> _taskCompleted;

        public Dictionary<string, bool> taskCompleted
        {
            get
            {
                return _taskCompleted;
            }
        }

        /// <summary>
        /// Any part state change cancels the pending hint and re-evaluates the current task, until
        /// the chain is finished.
        /// </summary>
        public void OnMessage(ChangeStateMessage message)
        {
            if (_isFinished) return;
            StopAllCoroutines();
            Run(_currentTaskIndex);
            Debug.Log("<TaskController:RecriveChangeStateMessage> Sender:" + message.sender + " - Message(model status):" + message.message);
        }

        public void OnMessage(PartAccessStateChangeMessage message)
        {
        }

        public void OnMessage(TaskHintCloseHintMessage message)
        {
            //zdarzenie wyświetlenia podpowiedzi samo się sprawi, że wyświetli podpowiedź za daną ilość sekund
            if (message.entity.Equals(gameObject)) return;
            StopAllCoroutines();
            // After the chain ends, the finish hint returns after finishHintRepeatTime rather than
            // the one second ShowFinishHint uses.
            if (_isFinished)
            {
                WaitAndShowFinishHint();
            }
            else
            {
                Run(_currentTaskIndex);
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            _isFinished = false;
            // -1 matches no task, so the first Run treats its task as new and uses HintTime rather
            // than HintRepeatTime.
            _currentTaskIndex = -1;

            _taskCompleted = new Dictionary<string, bool>();
            foreach(TaskModel tm in Config.instance.tasks)
            {
                // Dictionary.Add throws on a repeated key, so task ids in the config must be
                // unique.
                _taskCompleted.Add(tm.Id, false);
            }

            Services.messageBus.Subscribe<ChangeStateMessage>(this);
            Services.messageBus.Subscribe<PartAccessStateChangeMessage>(this);
            Services.messageBus.Subscribe<TaskHintCloseHintMessage>(this);

            ApplicationModel.score = 0;
            Run(FIRST_TASK);
        }

        private void OnDestroy()
        {
            Services.messageBus.Unsubscribe<PartAccessStateChangeMessage>(this);
            Services.messageBus.Unsubscribe<ChangeStateMessage>(this);
            Services.messageBus.Unsubscribe<TaskHintCloseHintMessage>(this);
        }


        /// <summary>
        /// Returns true with nextTaskIndex set when some WaitFor option has every part in its
        /// expected state. Options are tried in config order and the first match wins. A part
        /// unknown to SimController stops the scan with -1 and false, and no matching option gives
        /// -2 and false. Run reads nextTaskIndex only when true is returned.
        /// </summary>
        private bool IsTaskCompleted(int taskIndex, out int nextTaskIndex)
        {
            string state;
            foreach (WaitForModel wf in Config.instance.tasks[taskIndex].WaitFor)
            {
                bool isCompliant = true;
                //skanowanie czy status części logistycznej dla danego task - jest zgodny 
                foreach (StateModel sm in wf.State)
                {
                    if (SimController.instance.TryGetPartModelState(sm.Part, out state))
                    {
                        if (sm.ExpectedStatus != state)
                        {
                            isCompliant = false;
                            break;
                        }
                    } else
                    {
                        Debug.LogError("[JSON Error] Nie ma SimPart [" + sm.Part +"]");
                        nextTaskIndex = -1;
                        return false;
                    }
                }
                if (isCompliant)
                {
                    // An empty or unknown NextTask becomes -1, which Run treats as the end of the
                    // chain.
                    nextTaskIndex = GetTaskIndexByName(wf.NextTask);
                    return true;
                }
            }
            
            nextTaskIndex = -2;
            return false;
        }

        private int GetTaskIndexByName(string taskName)
        {
            if (string.IsNullOrEmpty(taskName))
                return -1;

            for (int i = 0; i < Config.instance.tasks.Length; i++)
            {
                if (Config.instance.tasks[i].Id == taskName)
                    return i;
            }

            Debug.Log("[GetTaskIndexByName] nieznany task [" + taskName + "], sprawdź plik JSON!");
            return -1;
        }



        private void Run(int taskIndex)
        {
            if (taskIndex < 0 || taskIndex >= Config.instance.tasks.Length) return;

            int nextTask;
            List<int> completedTasks = new List<int>();
            // Example: task 0 matches with a NextTask at index 2, so task 0 is marked done, the
            // score goes up by one and the loop checks task 2. If task 2 does not match, the loop
            // ends with taskIndex 2 and its hint is armed.
            while (IsTaskCompleted(taskIndex, out nextTask))
            {
                Services.messageBus.Post(new TaskHintCloseHintMessage(gameObject));
                _taskCompleted[Config.instance.tasks[taskIndex].Id] = true;
                ApplicationModel.score++;
                completedTasks.Add(taskIndex);
                // A successor already completed in this pass means the config forms a loop, so the
                // pass logs the path and stops without arming a hint. Example: 0 leads to 1 and 1
                // leads back to 0, so completedTasks is [0, 1] when 0 comes up again.
                if (completedTasks.Exists(element => element == nextTask))
                {
                    string strTasks = "Antifreeze!!! ";
                    foreach(int t in completedTasks)
                    {
                        strTasks += Config.instance.tasks[t].Id + " > ";
                    }
                    Debug.LogError(strTasks);
                    return;
                }
                Debug.Log("Task " + Config.instance.tasks[taskIndex].Id + " completed");
                Debug.Log("NextTaskIndex" + nextTask);
                if (nextTask == -1)
                {
                    Debug.Log("Tasks finished!");
                    _isFinished = true;
                    ShowFinishHint();
                    return;
                }
                taskIndex = nextTask;
            }

            bool isTaskRepeat = false;
            // The same unfinished task seen again, as after a state change that didn't satisfy it,
            // uses HintRepeatTime.
            if (_currentTaskIndex == taskIndex)
            {
                isTaskRepeat = true;
            } else
            {
                _currentTaskIndex = taskIndex;
            }

            if (taskIndex < 0) return;

            WaitForTask(taskIndex, isTaskRepeat);
        }

        private void WaitForTask(int taskIndex, bool useRepeatTime)
        {
            StartCoroutine(WaitAndShowPrompt(useRepeatTime ? Config.instance.tasks[taskIndex].HintRepeatTime : Config.instance.tasks[taskIndex].HintTime, Config.instance.tasks[taskIndex].Hint));
        }

        private void WaitAndShowFinishHint()
        {
            StartCoroutine(WaitAndShowPrompt(Config.instance.finishHintRepeatTime, Config.instance.finishHint));
        }

        private void ShowFinishHint()
        {
            // The finish hint appears one second after the chain ends.
            StartCoroutine(WaitAndShowPrompt(1, Config.instance.finishHint));
        }

        private IEnumerator WaitAndShowPrompt(float waitTime, string message)
        {
            Debug.Log("<WaitAndShowPrompt> wait:" + waitTime);
            // The handlers cancel this wait with StopAllCoroutines when a state change or hint
            // close arrives before it ends.
            yield return new WaitForSeconds(waitTime);
            ShowPrompt(message);
        }

        private void ShowPrompt(string message)
        {
            Debug.Log("<ShowPrompt> send message TaskHintShowHintMessage:" + message);
            Services.messageBus.Post(new TaskHintShowHintMessage(message));
        }
    }
}
