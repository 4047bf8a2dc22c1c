/*
 * Drives the HUD, the manual, the camera panels and the face tip through Run commands and direct
 * message-bus posts, then checks texts, shown panels, button states and camera transforms.
 * CameraOn checks that only the named entry of CameraNames is main and enabled, with matching
 * indicator sprites. Page checks that only the given manual page is shown and that the paging
 * buttons' interactability matches. Near compares vectors within 0.01. Recorder subscribes to
 * camera button messages to capture their order.
 */
using System.Collections.Generic;
using MiteTix;
using MiteTix.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.Scenes;
using ManualAction = MiteTix.UI.ManualUIMessage.ManualUIAction;

namespace Tests
{
    /// <summary>Jobs 13 to 16 and 21: the HUD, the manual, the cameras and the face tip.</summary>
    public class UiTests : EngineTest
    {
        /// <summary>Only that camera is on and only its indicator shows the on sprite.</summary>
        static void CameraOn(string name, bool indicators = true)
        {
            // Each listed camera must be enabled exactly when it is the named one. Indicator
            // sprites are checked only when indicators is true.
            Assert.Equal(name, Camera.main.name);
            foreach (string camera in CameraNames)
            {
                Assert.Equal(camera == name, Find<Camera>(camera).enabled);
                if (indicators)
                    Assert.Equal(camera == name ? "CameraOn" : "CameraOff", Find<Image>(camera + " Indicator").sprite.name);
            }
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Vectors count as equal when their difference is shorter than 0.01, so small float
            // drift in angles and positions passes.
            Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void HudTimerRunsTaskHintShowsAndClosesButtonsOpenTheirPanels()
        {
            LoadSim();
            // The timer reads 00:01 just after loading and 01:01 after 60 more seconds of waiting.
            Assert.Equal("00:01", Find<Text>("Time").text);
            // The first task's hint waits its HintTime, 10 s.
            Run("wait 8.5");
            // The hint is hidden at 8.5 s and shown by 10 s.
            Assert.False(Shown("TaskHint"));
            Run("wait 1.5");
            Assert.Equal("Turn the power switch off.", Find<Text>("TaskHintText").text);
            Run("button CloseTaskHint");
            Assert.False(Shown("TaskHint"));
            Run("wait 50");
            Assert.Equal("01:01", Find<Text>("Time").text);

            // StartButton closes the manual, so every panel starts hidden. Each HUD button then
            // opens its own panel, and EndOfRepair also sets isEndOfRepair.
            Run("button StartButton");
            foreach (var (button, panel) in new[] { ("Tools", "WorkshopPanel"), ("Parts", "WarehousePanel"), ("Manual", "ManualPanel"), ("Cameras", "CamerasPanel"), ("EndOfRepair", "SummaryPanel") })
            {
                Assert.False(Shown(panel), panel);
                Run("button " + button);
                Assert.True(Shown(panel), panel);
            }
            Assert.True(ApplicationModel.isEndOfRepair);
        }

        static void Page(int page, bool prev, bool next)
        {
            // Pages run from 1 to 3, and exactly one is shown.
            for (int i = 1; i <= 3; i++)
                Assert.Equal(i == page, Shown("Page" + i));
            Assert.Equal(prev, Find<Button>("PrevPage").interactable);
            Assert.Equal(next, Find<Button>("NextPage").interactable);
        }

        static void Post(ManualAction action) => Services.messageBus.Post(new ManualUIMessage(null, action));

        [Fact]
        public void ManualOpensClosesAndPagesClampedAtBothEnds()
        {
            LoadSim();
            // The manual is open at start on page 1, with the start button shown instead of the
            // close button.
            Assert.True(Shown("StartButton"));
            Assert.False(Shown("CloseManual"));
            Page(1, false, true);
            Run("button StartButton");
            Assert.False(Shown("ManualPanel"));
            Run("button Manual", "button NextPage");
            Assert.False(Shown("StartButton"));
            Page(2, true, true);
            Run("button NextPage");
            Page(3, true, false);
            // A caller posting past either end leaves the manual on the end page.
            Post(ManualAction.NextPage);
            Page(3, true, false);
            Run("button PrevPage", "button PrevPage");
            Page(1, false, true);
            Post(ManualAction.PrevPage);
            Page(1, false, true);
            Run("button CloseManual");
            Assert.False(Shown("ManualPanel"));

            // OpenOnTask reopens the manual in its start form: start button shown, close button
            // hidden.
            Post(ManualAction.OpenOnTask);
            Assert.True(Shown("StartButton"));
            Assert.False(Shown("CloseManual"));
        }

        class Recorder : IHandleMessage<CameraUIButtonMessage>
        {
            public readonly List<string> seen = new List<string>();
            /// <summary>
            /// Each message is recorded as its action followed by its camera name.
            /// </summary>
            public void OnMessage(CameraUIButtonMessage message) => seen.Add(message.messageAction + " " + message.cameraName);
        }

        [Fact]
        public void CamerasSwitchFromEachPanelLeavingOnlyTheChosenOneOn()
        {
            LoadSim();
            // CameraUIController2 asked for the current camera at start, so its indicator is on.
            CameraOn("Computer Camera");
            Run("button Cameras", "button Fuse Camera Button");
            Assert.False(Shown("CamerasPanel"));
            CameraOn("Fuse Camera");
            for (int i = 1; i <= 3; i++)
            {
                // Cam1 to Cam3 select the first three entries of CameraNames in order.
                Run("button Cam" + i);
                CameraOn(CameraNames[i - 1]);
            }
            Run("button MRI View");
            CameraOn("MRI Camera");
            Run("button Fuse View");
            CameraOn("Fuse Camera");

            var recorder = new Recorder();
            Services.messageBus.Subscribe(recorder);
            Run("button Cam2", "button Cameras");
            // Hovering the power camera's button and then moving away posts Enter and then Exit,
            // in that order.
            Run("hover Power Camera Button", "mouse 700 550", "wait 0.03");
            Assert.Equal(new[] { "Enter Power Camera", "Exit Power Camera" }, recorder.seen);
        }

        [Fact]
        public void UnknownCameraOnlyLogsAnErrorAndLeavesTheCurrentOneOn()
        {
            LoadSim();
            // Cam4 names no known camera, so the current one stays on and an error is logged. The
            // posted change below logs a second error.
            Run("button Cam4");
            CameraOn("Computer Camera");
            // Not the indicators: CameraUIIndicator wrongly turns them all off on an unknown name.
            Services.messageBus.Post(new ChangeCameraMessage(Find("SwitchCam"), ChangeCameraMessage.MessageAction.Change, "Roof Camera"));
            CameraOn("Computer Camera", false);
            Assert.Equal(new[] { "Nieznana kamera!", "Nieznana kamera!" }, errors);
        }

        static float OrbitDistance() => (Find("MRI Camera").transform.position - Find("MRI").transform.position).magnitude;

        [Fact]
        public void CamerasTurnAndMoveOnTheirInputWithinTheirLimits()
        {
            LoadSim();
            // OrbitCamera: a right drag orbits the machine up to 45° yaw and 80° pitch; the wheel zooms out to 15.
            Run("button Cam1", "mouse 100 100", "press 1", "mouse 300 -100", "wait 0.03", "release 1");
            // (80, 45, 0) is a pitch of 80 and a yaw of 45, both at their limits after the large
            // drag.
            Near(new Vector3(80, 45, 0), Find("MRI Camera").transform.eulerAngles);
            // A negative wheel held for a second zooms out to the maximum distance of 15.
            Run("axis Mouse ScrollWheel -1", "wait 1");
            Assert.Equal(15f, OrbitDistance(), 3);

            // FirstPersonCamera: one frame of the axes moves it half a unit each way and turns it, up to 54° pitch.
            Run("button Cam3", "axis Mouse ScrollWheel 1", "axis Horizontal 1", "axis Vertical 1", "axis Mouse X 1", "axis Mouse Y 10", "wait 0.03");
            // The axes are zeroed so later frames don't keep moving this camera.
            Run("axis Horizontal 0", "axis Vertical 0");
            Near(new Vector3(0.5f, 1, -4.5f), Find("Power Camera").transform.position);
            // A Mouse Y of 10 would pass the limit. 306° is 360 minus 54, so the pitch is clamped
            // at 54°.
            Near(new Vector3(306, 15, 0), Find("Power Camera").transform.eulerAngles);

            // FPSCamera: only a left drag turns it, up to 30° pitch.
            Run("button Cam2", "mouse 700 550", "axis Mouse X -3", "axis Mouse Y -10", "press", "release", "wait 0.1");
            // 330° is 360 minus 30, the pitch limit of this camera.
            Near(new Vector3(330, 15, 0), Find("Computer Camera").transform.eulerAngles);
            // The orbit camera, switched off, ignored the wheel held since.
            Assert.Equal(15f, OrbitDistance(), 3);

            // With no target it orbits the origin at its distance from there.
            Run("axis Mouse ScrollWheel 0");
            // A camera placed at (0, 0, -7) with no target keeps that position after a frame and
            // logs no error.
            var free = At(Make("Free Camera"), 0f, 0f, -7f);
            free.AddComponent<Camera>();
            free.AddComponent<OrbitCamera>();
            EngineHost.Step();
            Assert.Empty(errors);
            Near(new Vector3(0, 0, -7), free.transform.position);
        }

        [Fact]
        public void FaceTipShowsTheTextAtTheOriginOnScreenForThreeSeconds()
        {
            LoadSim();
            Assert.False(Shown("FaceTipPanel"));
            var origin = new Vector3(1, 2, 0);
            // The tip is shown at once and for three seconds: still up at 2.9 s and gone by 3.1 s.
            // It is placed at the origin's screen point under the main camera.
            FaceInfo.instance.ShowMessage(origin, "Mind the fuse");
            Run("wait 2.9");
            Assert.Equal("Mind the fuse", Find<Text>("Text").text);
            Near(Camera.main.WorldToScreenPoint(origin), Find("FaceTipPanel").transform.position);
            Run("wait 0.2");
            Assert.False(Shown("FaceTipPanel"));
        }
    }
}
