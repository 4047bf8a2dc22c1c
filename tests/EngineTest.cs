using System;
using System.Collections.Generic;
using Example;
using MiteTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a reset engine and bus; the start's scenes are registered and the
    /// test drives them with the start's commands. Errors logged by the engine are collected.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> errors = new List<string>();

        protected EngineTest()
        {
            EngineHost.Reset();
            Services.messageBus = null;
            ApplicationModel.score = 0;
            ApplicationModel.isEndOfRepair = false;
            Application.logMessageReceived += OnLog;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineHost.Reset();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Log && type != LogType.Warning)
            {
                errors.Add(condition);
            }
        }

        /// <summary>Loads a scene of the start and runs its first frame.</summary>
        protected void Load(string scene)
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
            EngineHost.Step();
        }

        /// <summary>Loads the simulator with its extra scenes and waits for the parts to open.</summary>
        protected void LoadSim()
        {
            Load("Sim MRI Main");
            EngineHost.Wait(1.2f);
        }

        protected static void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                string output = Commands.Execute(line);
                Assert.False(output != null && (output.StartsWith("no ") || output.StartsWith("bad ")), output);
            }
        }

        protected static GameObject Find(string name)
        {
            return Commands.Find(name);
        }

        protected static T Find<T>(string name) where T : Component
        {
            GameObject go = Commands.Find(name);
            Assert.True(go != null, name + " not found");
            return go.GetComponent<T>();
        }

        protected static bool Shown(string name)
        {
            GameObject go = Commands.Find(name);
            return go != null && go.activeInHierarchy;
        }
    }
}
