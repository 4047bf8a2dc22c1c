/*
 * Drives the scenes through text commands and checks the objects they show: the Intro and Menu
 * buttons, the simulator's extra scenes and part states, taking a tool, task hints and their
 * timing, task chains built in the test, the summary list and calls on the simulator controller.
 * Many checks bracket a timing threshold, with one wait just below it and one just above. The
 * full-repair test replays a command script from the example folder.
 */
using System;
using System.IO;
using System.Linq;
using MiteTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.Scenes;

namespace Tests
{
    /// <summary>Jobs 1-5, 12, 18 and 27: the flow from Intro through the simulator and back.</summary>
    public class FlowTests : EngineTest
    {
        /// <summary>
        /// These nine scenes load beside the main simulator scene, which is why ten scenes are
        /// counted once the simulator runs.
        /// </summary>
        static readonly string[] Extra = { "Sim Workshop", "Sim Warehouse", "Sim GUI", "Sim Manual UI", "Sim Camera 2 UI",
            "Sim WorkStateInfo UI", "Sim PartInfoHint UI", "Sim SummaryTask UI", "Sim Crossroad" };

        static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).isLoaded;
        static SimPart[] Parts() => UnityEngine.Object.FindObjectsOfType<SimPart>();
        /// <summary>
        /// Gives null while the hint panel is hidden, so a test can check both that the hint is
        /// hidden and which text it shows.
        /// </summary>
        static string Hint() => Shown("TaskHint") ? Find<Text>("TaskHintText").text : null;

        [Fact]
        public void IntroExitQuitsAndStartLoadsMenu()
        {
            Load("Intro");
            Run("button Exit");
            Assert.True(EngineHost.quitRequested);
            Run("button Start");
            Assert.True(Loaded("Menu"));
            Assert.False(Loaded("Intro"));
        }

        [Fact]
        public void MenuShowsScoreIconAndFieldsAndItsButtonsLoadTheirScenes()
        {
            // A score of 10 with the repair ended shows the pass icon and the B fields; later, 9
            // with the repair not ended shows the fail icon and the A fields.
            ApplicationModel.score = 10;
            ApplicationModel.isEndOfRepair = true;
            Load("Menu");
            Assert.Equal("10", Find<Text>("ScorePass").text);
            Assert.Equal("10", Find<Text>("ScoreFail").text);
            Assert.True(Shown("IconPass") && Shown("FieldB") && Shown("FieldB2"));
            Assert.False(Shown("IconFail") || Shown("FieldA") || Shown("FieldA2") || Shown("ScreenLoader"));

            ApplicationModel.score = 9;
            ApplicationModel.isEndOfRepair = false;
            // The loader is fetched before the click because the click unloads Menu; the kept
            // reference still shows that the click turned it on.
            GameObject loader = Find("Menu").transform.Find("ScreenLoader").gameObject;
            Run("button Rewards");
            Assert.True(loader.activeSelf);
            Assert.True(Loaded("Rewards") && !Loaded("Menu"));
            Assert.Equal("9", Find<Text>("ScorePass").text);
            Assert.True(Shown("IconFail") && Shown("FieldA") && Shown("FieldA2"));
            Assert.False(Shown("IconPass") || Shown("FieldB") || Shown("FieldB2") || Shown("ScreenLoader"));

            Run("button Exit");
            Assert.True(EngineHost.quitRequested);
        }

        [Fact]
        public void RunSimLoadsExtraScenesOnceOpensPartsAfterASecondAndEscapeReturnsToDisassembly()
        {
            Load("Menu");
            // After 0.8 s the parts are still locked; the extra 0.3 s passes the one-second mark
            // at which they open. This is why LoadSim waits 1.2 s.
            Run("button RunSim", "wait 0.8");
            Assert.Equal(10, SceneManager.sceneCount);
            Assert.All(Extra, scene => Assert.True(Loaded(scene), scene));
            Assert.Equal(10, Config.instance.tasks.Length);
            SimPart screw = Find<SimPart>("Screw");
            Assert.Equal(SimPart.AccessState.Lock, screw.accessState);
            Run("wait 0.3");
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, screw.accessState);

            // Unscrews the screw with the screwdriver (3.7 s covers the action), then takes a
            // screw from storage, which puts the screw into Assembly.
            Run("button Tools", "button Screwdriver", "button TakeTool", "click ScrewModel", "wait 3.7",
                "button Parts", "button WelcomeClose", "button ScrewStorage", "button Take");
            Assert.Equal(SimPart.WorkState.Assembly, screw.workState);
            Run("key Escape");
            Assert.All(Parts(), p => Assert.Equal(SimPart.WorkState.Disassembly, p.workState));
        }

        [Fact]
        public void ExitMainMenuAndSummaryBackLoadMenuAloneAndQuitQuits()
        {
            // Each way of leaving is tried from a fresh simulator load and must leave Menu as the
            // only loaded scene.
            foreach (string[] leave in new[] { new[] { "button Exit" }, new[] { "button MainMenu" },
                                               new[] { "button EndOfRepair", "button BackToMenu" } })
            {
                LoadSim();
                Run(leave);
                Assert.Equal(1, SceneManager.sceneCount);
                Assert.True(Loaded("Menu"), leave[0]);
            }
            LoadSim();
            Run("button Quit");
            Assert.True(EngineHost.quitRequested);
        }

        [Fact]
        public void TakingTheScrewdriverShowsItsInfoChangesTheToolAndClosesTheWorkshop()
        {
            LoadSim();
            Run("button Tools");
            Assert.True(Shown("WorkshopPanel") && Shown("BackButton"));
            Run("button Screwdriver");
            Assert.True(Shown("ToolInfo"));
            Text toolName = Find<Text>("ToolName");
            Assert.True(toolName.enabled);
            Assert.Equal("SCREWDRIVER", toolName.text);

            Run("button TakeTool");
            Assert.Equal("Screwdriver", SimController.instance.tool);
            Transform panel = Find("ToolInfoPanel").transform;
            Assert.True(panel.Find("Screwdriver").gameObject.activeInHierarchy);
            // The Hand icon is checked with activeSelf and the Screwdriver icon with
            // activeInHierarchy, so only the latter needs its parents active too.
            Assert.False(panel.Find("Hand").gameObject.activeSelf);
            Assert.False(Shown("WorkshopPanel") || Shown("BackButton"));

            Run("click ScrewModel", "wait 3.7");
            Assert.Equal("Unbind", Find<SimPart>("Screw").modelState);
        }

        [Fact]
        public void TaskHintShowsAfterHintTimeAgainAfterRepeatTimeAndTheTaskCompletesOnItsState()
        {
            LoadSim();
            // With LoadSim's 1.2 s, the hint is hidden at 9.8 s and shown at 10.2 s; after it is
            // closed, it is hidden at 19.5 s and back at 20.1 s.
            Run("wait 8.6");
            Assert.Null(Hint());
            Run("wait 0.4");
            Assert.Equal("Turn the power switch off.", Hint());

            Run("button CloseTaskHint", "wait 19.5");
            Assert.Null(Hint());
            Run("wait 0.6");
            Assert.Equal("Turn the power switch off.", Hint());

            // Switching the power off completes the first task for one point, hides the hint and
            // starts the next task's hint time.
            Run("click PowerSwitchModel", "wait 2.7");
            Assert.Equal(1, ApplicationModel.score);
            Assert.True(TaskController.instance.taskCompleted["PowerSwitchOff"]);
            Assert.Null(Hint());
            Run("wait 10.5");
            Assert.Equal("Open the door of the machine.", Hint());
        }

        /// <summary>
        /// Builds a task that waits for one part to reach one state and then names its next task;
        /// the hint text is the task's id.
        /// </summary>
        static TaskModel Task(string id, string part, string state, string next) => new TaskModel
        {
            Id = id, HintTime = 10, HintRepeatTime = 20, Hint = id,
            WaitFor = new[] { new WaitForModel { State = new[] { new StateModel { Part = part, ExpectedStatus = state } }, NextTask = next } },
        };

        [Fact]
        public void TasksThatAlreadyHoldCompleteInOnePassAndACycleStopsWithAnError()
        {
            LoadSim();
            // The door opens and completes A; B's screw state already holds, so B completes in the
            // same pass and leads back to A, so the chain stops with the logged cycle after two
            // points.
            Set(Config.instance, "_tasks", new[] { Task("A", "Door", "Open", "B"), Task("B", "Screw", "Bind", "A") });
            Run("click DoorModel", "wait 0.5");
            Assert.Equal(2, ApplicationModel.score);
            Assert.Contains(errors, e => e.StartsWith("Antifreeze!!! A > B >"));

            // Closing the door completes C, and D and E already hold, giving three more points; E
            // names no next task, so the finish hint follows.
            Set(Config.instance, "_tasks", new[] { Task("C", "Door", "Close", "D"), Task("D", "Screw", "Bind", "E"),
                                                   Task("E", "PowerSwitch", "On", "") });
            Run("click DoorModel", "wait 0.5");
            Assert.Equal(5, ApplicationModel.score);
            Run("wait 1");
            Assert.Equal(Config.instance.finishHint, Hint());
            // Once closed, the finish hint is still hidden after 29 s and back by 30.5 s.
            Run("button CloseTaskHint", "wait 29");
            Assert.Null(Hint());
            Run("wait 1.5");
            Assert.Equal(Config.instance.finishHint, Hint());
        }

        /// <summary>
        /// Collects the summary rows under Content in child order, which the tests compare with the
        /// config's task order.
        /// </summary>
        static SummaryTaskItemUI[] Rows() => Find("Content").GetComponentsInChildren<SummaryTaskItemUI>();

        [Fact]
        public void SummaryHasARowPerSummaryTaskUndoneBeforeTheRepair()
        {
            LoadSim();
            Run("button EndOfRepair");
            // One row per summary task, in config order, each showing the undone text, the info,
            // its 1-based number and only the undone icon.
            TaskModel[] summary = Config.instance.tasks.Where(t => t.Summary).ToArray();
            SummaryTaskItemUI[] rows = Rows();
            Assert.Equal(summary.Length, rows.Length);
            for (int i = 0; i < rows.Length; i++)
            {
                Assert.Equal(summary[i].SummaryUndone, rows[i].subjectText.text);
                Assert.Equal(summary[i].SummaryInfo, rows[i].infoText.text);
                Assert.Equal((i + 1).ToString(), rows[i].iconProgressText.text);
                Assert.True(rows[i].iconProgressUndone.activeSelf && rows[i].iconProgressText.gameObject.activeSelf);
                Assert.False(rows[i].iconProgressDone.activeSelf || rows[i].iconProgressStop.activeSelf);
            }
        }

        [Fact]
        public void TheWholeRepairEndsWithTheFinishHintAndEverySummaryTaskDone()
        {
            // The script is found four folders above the test binaries. Only the lines before
            // "button EndOfRepair" run; if that line is missing, IndexOf gives -1, Take yields
            // nothing and the score check fails.
            string[] lines = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/repair.txt"));
            Load("Intro");
            Run(lines.Take(Array.IndexOf(lines, "button EndOfRepair")).ToArray());
            Run("wait 1");
            // Each completed task scores one point, so 10 matches the ten tasks of the config.
            Assert.Equal(10, ApplicationModel.score);
            Assert.Equal(Config.instance.finishHint, Hint());

            Run("button EndOfRepair");
            TaskModel[] summary = Config.instance.tasks.Where(t => t.Summary).ToArray();
            SummaryTaskItemUI[] rows = Rows();
            // After the full repair, every row shows its done text and the done icon instead of
            // the undone one.
            Assert.Equal(summary.Select(t => t.SummaryDone), rows.Select(r => r.subjectText.text));
            Assert.All(rows, r => Assert.True(r.iconProgressDone.activeSelf && !r.iconProgressUndone.activeSelf));

            // Once the chain is finished, a later state change scores nothing.
            Run("click DoorModel", "wait 0.5");
            Assert.Equal(10, ApplicationModel.score);
        }

        [Fact]
        public void SimControllerUnlinksAModelReportsPartStatesAndIdlesEveryPart()
        {
            LoadSim();
            SimController sim = SimController.instance;
            SimPart screw = Find<SimPart>("Screw");
            // Unlinking leaves the screw's active model unlocked while its reported state stays
            // Unbind; a part name with no model gives false and an empty state.
            sim.UnlinkActiveModelFromPart("Screw");
            Assert.Equal(SimPart.AccessState.Unlock, screw.activeModel.accessState);
            string state;
            Assert.True(sim.TryGetPartModelState("Screw", out state));
            Assert.Equal("Unbind", state);
            Assert.False(sim.TryGetPartModelState("Lever", out state));
            Assert.Equal("", state);

            // Idling puts every part into Idle, yet the screw stays unlocked and the cover stays
            // locked.
            sim.SwitchAllToIdle();
            Assert.All(Parts(), p => Assert.Equal(SimPart.WorkState.Idle, p.workState));
            Assert.Equal(SimPart.AccessState.Unlock, screw.accessState);
            Assert.Equal(SimPart.AccessState.Lock, Find<SimPart>("Cover").accessState);
        }
    }
}
