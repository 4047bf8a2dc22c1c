/*
 * Loads task data from a JSON file in StreamingAssets during Awake and exposes it through a static
 * instance. JsonUtility parses the text into TaskData, whose fields are copied into private fields
 * behind read-only properties; the highlight and ghost colours come from the inspector instead.
 * Each TaskModel holds hint timing and texts, summary texts and a list of WaitForModel entries,
 * each pairing part/status conditions with a next task id. Code that reads this must run after
 * Awake, because the instance and arrays are unset before then.
 */
using System;
using System.IO;
using UnityEngine;

namespace MiteTix
{
    public class Config : MonoBehaviour
    {
        private static Config _instance;

        [SerializeField]
        private Color _hightlightColor;

        [SerializeField]
        private Color _ghostColor;

        private TaskModel[] _tasks;
        private string _finishHint;
        private float _finishHintRepeatTime = 30f;
        private string[] _tools;
        private string[] _parts;

        private string _electrocutedSummarySubject;
        private string _electrocutedSummaryInfo;

        public static Config instance
        {
            get { return _instance; }
        }

        public string[] tools
        {
            get { return _tools; }
        }

        public string[] parts
        {
            get { return _parts; }
        }

        public TaskModel[] tasks
        {
            get { return _tasks; }
        }

        public string finishHint
        {
            get { return _finishHint; }
        }

        public float finishHintRepeatTime
        {
            get { return _finishHintRepeatTime; }
        }

        public string ElectrocutedSummarySubject
        {
            get { return _electrocutedSummarySubject; }
        }

        public string ElectrocutedSummaryInfo
        {
            get { return _electrocutedSummaryInfo; }
        }

        public Color highlightColor
        {
            get { return _hightlightColor; }
        }

        public Color ghostColor
        {
            get { return _ghostColor; }
        }

        public bool IsPartAvailable(string partName)
        {
            // Exact, case-sensitive comparison over the loaded part names. A foreach over the
            // still-null array throws, so this needs LoadData to have run.
            foreach (var part in _parts)
            {
                if (part == partName)
                {
                    return true;
                }
            }
            return false;
        }

        public bool TryGetTaskById(string taskId, out TaskModel task)
        {
            // Returns the first task with a matching Id, so a duplicate id hides later entries.
            // When nothing matches, the out value is null.
            foreach (var t in _tasks)
            {
                if (t.Id == taskId)
                {
                    task = t;
                    return true;
                }
            }
            task = null;
            return false;
        }

        void Awake()
        {
            // Set before loading, so the instance is assigned even if reading the file throws.
            _instance = this;
            // tutaj zaladowanie!
            LoadData("Task-01.json");
        }

        private void LoadData(string streamingAssetName)
        {
            var streamingAssetPath = Path.Combine(Application.streamingAssetsPath, streamingAssetName);
            // File.ReadAllText throws if the file is missing, which stops Awake before any data
            // field is filled.
            var json = File.ReadAllText(streamingAssetPath);
            var taskData = JsonUtility.FromJson<TaskData>(json);
            _tasks = taskData.Tasks;
            _finishHint = taskData.FinishHint;
            // The loaded value replaces Config's own 30 second default.
            _finishHintRepeatTime = taskData.FinishHintRepeatTime;
            _tools = taskData.Tools;
            _parts = taskData.Parts;
            _electrocutedSummarySubject = taskData.ElectrocutedSummarySubject;
            _electrocutedSummaryInfo = taskData.ElectrocutedSummaryInfo;
        }
    }

    [Serializable]
    public class TaskData
    {
        public string Id;
        public string FinishHint;
        public float FinishHintRepeatTime = 30f;

        public TaskModel[] Tasks;
        public string[] Tools;
        public string[] Parts;

        public string ElectrocutedSummarySubject;
        public string ElectrocutedSummaryInfo;
    }

    [Serializable]
    public class TaskModel
    {
        public string Id;
        public float HintTime;
        public float HintRepeatTime;
        public string Hint;
        public bool Summary;
        public string SummaryDone;
        public string SummaryUndone;
        public string SummaryInfo;

        public WaitForModel[] WaitFor;
    }

    [Serializable]
    public class WaitForModel
    {
        public StateModel[] State;
        public string NextTask;
    }

    [Serializable]
    public class StateModel
    {
        public string Part;
        public string ExpectedStatus;
    }
}
