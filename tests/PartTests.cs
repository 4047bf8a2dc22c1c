/*
 * Drives the simulated machine through scripted Run commands such as button, click, hover, mouse,
 * press, release and wait with seconds, then checks parts, models, materials and panels. The
 * helpers build on each other: Take picks a tool in the tools panel, Remove takes a tool, clicks a
 * model and waits out the countdown and slide, and OpenFuse removes the screw and the cover with
 * the power on. Part, Emission and Text are lookups by object name for the assertions. The waits
 * are sized to the countdown, slide and hint delays these tests observe.
 */
using System.Globalization;
using System.Threading;
using Example;
using MiteTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 6-11, 17, 19 and 20: the parts, models and buttons of the machine, driven by clicks.</summary>
    public class PartTests : EngineTest
    {
        /// <summary>
        /// Three presses in order: open the Tools panel, pick the tool, then confirm with TakeTool.
        /// </summary>
        static void Take(string tool) => Run("button Tools", "button " + tool, "button TakeTool");

        /// <summary>Takes the tool, clicks the model and waits for the countdown and the slide.</summary>
        static void Remove(string tool, string model)
        {
            Take(tool);
            // 3.7 s covers the 2.5 s countdown plus the slide. In the first test the model is
            // mid-slide at 2.6 s and seated at the bottom by 3.6 s.
            Run("click " + model, "wait 3.7");
        }

        /// <summary>The screw and the cover out with the power still on; the hand in use.</summary>
        void OpenFuse()
        {
            LoadSim();
            Remove("Screwdriver", "ScrewModel");
            Remove("Hand", "CoverModel");
        }

        static SimPart Part(string name) => Find<SimPart>(name);

        /// <summary>
        /// Reads the shared material's _EmissionColor, which the tests compare with Scenes.Ghost
        /// and Scenes.Highlighted to tell a model's tint.
        /// </summary>
        static Color Emission(string model) => Find<MeshRenderer>(model).sharedMaterial.GetColor("_EmissionColor");

        static string Text(string name) => Find<Text>(name).text;

        [Fact]
        public void RemovingAPartCountsDownSlidesItOutAndOpensTheNext()
        {
            LoadSim();
            Take("Screwdriver");
            Run("click ScrewModel");
            Assert.True(Shown("Progress"));
            // The label shows the remaining seconds with an s suffix: 2.5s at the click and 1.5s
            // after one second.
            Assert.Equal("2.5s", Text("PieTime"));
            Run("wait 1");
            Assert.Equal("1.5s", Text("PieTime"));
            // At 2.6 s the countdown is over and the model is partway toward -3.5. modelState
            // still reads Bind until the slide ends.
            Run("wait 1.6");
            float y = Find("ScrewModel").transform.localPosition.y;
            Assert.True(y < 0f && y > -3.5f, "mid-slide y " + y);
            Assert.False(Shown("Progress"));
            Assert.Equal("Bind", Part("Screw").modelState);

            // At 3.6 s the slide is done. The model sits exactly at y -3.5, the screw is Unbind,
            // and the cover, which waits on it, becomes ready.
            Run("wait 1");
            Assert.True(Find("ScrewModel").transform.localPosition == new Vector3(0f, -3.5f, 0f));
            Assert.Equal("Unbind", Part("Screw").modelState);
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, Part("Cover").accessState);
            // Only the removed screw has a storage entry. The cover, still in place, has none.
            Run("button Parts");
            Assert.True(Shown("ScrewStorage"));
            Assert.False(Shown("CoverStorage"));
        }

        [Fact]
        public void FittingAPartFromTheWarehouseSeatsItsGhost()
        {
            LoadSim();
            Remove("Screwdriver", "ScrewModel");
            // The warehouse opens with a welcome dialog, which is closed before a storage button
            // is used.
            Run("button Parts", "button WelcomeClose");
            Assert.False(Shown("WelcomeDialog"));
            Run("button ScrewStorage");
            Assert.Equal("ScrewModel", Find<Image>("PartsReviewImage").sprite.name);
            Assert.Equal("Screw M4", Text("PartsReviewPartName"));

            // Taking the part closes the warehouse and puts the screw in Assembly. Its model turns
            // ghost-tinted, and the assembly hint and part info are shown.
            Run("button Take");
            Assert.False(Shown("WarehousePanel"));
            Assert.Equal(SimPart.WorkState.Assembly, Part("Screw").workState);
            Assert.Equal(Scenes.Ghost, Emission("ScrewModel"));
            Assert.True(Shown("HintAssemblyDefault"));
            Assert.True(Shown("PartInfoPanel") && Find("PartInfoPanel").transform.Find("ScrewModel").gameObject.activeSelf);

            // Clicking the ghost highlights it and starts the fitting countdown. After 3.7 s the
            // model is back at the origin and bound, and every part is in Disassembly again.
            Run("click ScrewModel");
            Assert.Equal(Scenes.Highlighted, Emission("ScrewModel"));
            Assert.True(Shown("HintAssemblyPart"));
            Run("wait 3.7");
            Assert.Equal("Bind", Part("Screw").modelState);
            Assert.True(Find("ScrewModel").transform.localPosition == Vector3.zero);
            Assert.All(Object.FindObjectsOfType<SimPart>(), p => Assert.Equal(SimPart.WorkState.Disassembly, p.workState));
            Assert.True(Shown("HintDisassemblyDefault"));
            Assert.False(Shown("PartInfoPanel"));
        }

        [Fact]
        public void TwoStateModelsOpenAndCloseThroughTheirAnimator()
        {
            LoadSim();
            // A two-state model toggles with no countdown, and a short wait lets its animator
            // reach the new state.
            Run("click DoorModel");
            Assert.False(Shown("Progress"));
            Run("wait 0.1");
            Assert.Equal("Open", Part("Door").modelState);
            Assert.Equal("Open", Find<Animator>("DoorModel").currentState);
            Run("click DoorModel", "wait 0.1");
            Assert.Equal("Close", Part("Door").modelState);
            Assert.Equal("Close", Find<Animator>("DoorModel").currentState);

            // The power switch takes longer, so 2.7 s passes before it reads Off.
            Run("click PowerSwitchModel", "wait 2.7");
            Assert.Equal("Off", Part("PowerSwitch").modelState);
            Assert.Equal("Off", Find<Animator>("PowerSwitchModel").currentState);
        }

        [Fact]
        public void AnimatorModelOpensOnAClickAndIsGreenWhileUsable()
        {
            Load("Sim MRI Main");
            // The hatch is white until it becomes usable, green after 1.2 s, and white again once
            // opened.
            Assert.Equal(Color.white, Find<MeshRenderer>("HatchModel").sharedMaterial.color);
            Run("wait 1.2");
            Assert.Equal(Color.green, Find<MeshRenderer>("HatchModel").sharedMaterial.color);
            Run("click HatchModel", "wait 2.7");
            Assert.True(Find<Animator>("HatchModel").GetBool("Open"));
            Assert.Equal("Open", Find<Animator>("HatchModel").currentState);
            Assert.Equal("Get", Find<SimModelAnimator>("HatchModel").modelState);
            Assert.Equal(Color.white, Find<MeshRenderer>("HatchModel").sharedMaterial.color);
        }

        [Fact]
        public void StaticModelCollidersFollowItsLock()
        {
            Load("Sim MRI Main");
            // The collider is off while the model is locked and on after the same 1.2 s the hatch
            // needs.
            Assert.False(Find<Collider>("HousingPanel").enabled);
            Run("wait 1.2");
            Assert.True(Find<Collider>("HousingPanel").enabled);
        }

        [Fact]
        public void TouchingTheFuseWithThePowerOnIsAnAccident()
        {
            OpenFuse();
            // With the power on, touching the fuse skips the countdown and opens the summary. The
            // first row is the electrocution entry with its Stop mark, more rows follow, and the
            // fuse stays bound.
            Run("click FuseOld");
            Assert.False(Shown("Progress"));
            Assert.True(Shown("SummaryPanel"));
            Transform first = Find("Content").transform.GetChild(0);
            Assert.Equal("You were electrocuted", first.Find("Subject").GetComponent<Text>().text);
            Assert.True(first.Find("Stop").gameObject.activeSelf);
            Assert.True(Find("Content").transform.childCount > 1);
            Assert.Equal("Bind", Part("Fuse").modelState);
        }

        [Fact]
        public void HoveringAPartTintsItAndShowsItsHints()
        {
            OpenFuse();
            // The fuse's own emission is kept so the test can check it is restored after the
            // pointer leaves.
            Color own = Emission("FuseOld");
            Run("hover FuseOld");
            Assert.Equal(Scenes.Highlighted, Emission("FuseOld"));
            Assert.True(Shown("PartInfoHintPanel"));
            Assert.Equal(Part("Fuse").hintText, Text("PartInfoHintText"));
            // The hint panel sits at the fuse's screen point as projected by the main camera.
            Assert.True(Find("PartInfoHintPanel").transform.position == Camera.main.WorldToScreenPoint(Find("FuseOld").transform.position));
            Assert.True(Shown("HintDisassemblyPart"));
            Assert.False(Shown("HintDisassemblyDefault"));

            // Moving away restores the tint and the default hint at once. The hint panel lingers:
            // it is still shown after 0.1 s and gone 0.15 s later.
            Run("mouse 10 10", "wait 0.1");
            Assert.Equal(own, Emission("FuseOld"));
            Assert.True(Shown("HintDisassemblyDefault"));
            Assert.False(Shown("HintDisassemblyPart"));
            Assert.True(Shown("PartInfoHintPanel"));
            Run("wait 0.15");
            Assert.False(Shown("PartInfoHintPanel"));
        }

        [Fact]
        public void PushButtonPostsItsMessageAndTheLampFollowsThePowerSwitch()
        {
            LoadSim();
            // Clicking the computer brings up its screen after a short wait, so the reset button
            // can then be hovered.
            Run("click Computer", "wait 0.3");
            Animator screen = Find<Animator>("ComputerScreen");
            Assert.False(screen.GetBool("Rebooting"));
            Vector3 rest = Find("ResetButton").transform.position;

            // Pressing moves the button 0.4 along z and sets Rebooting on the screen's animator.
            // Releasing moves it back to rest.
            Run("hover ResetButton", "press");
            Assert.True(Find("ResetButton").transform.position == rest + new Vector3(0f, 0f, 0.4f));
            Assert.True(screen.GetBool("Rebooting"));
            Run("release");
            Assert.True(Find("ResetButton").transform.position == rest);

            // A number in a channel reads the same under a locale with a decimal comma.
            Scenes.Set(Find<SimMessageReceiver>("ComputerScreen"), "_channels", new[] { new ChangeAnimatorStateItem
            {
                message = "Dim", animatorPropType = SimMessageReceiver.AnimatorPropType.Float,
                animatorPropName = "Brightness", animatorPropValue = "0.5",
            } });
            // The culture is saved and restored in finally, so the pl-PL culture, with its decimal
            // comma, stays confined to this post even if it throws.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pl-PL");
            try
            {
                Services.messageBus.Post(new ChangeStateMessage(Find("Computer"), "Computer", "Dim"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            // The channel's string "0.5" must arrive as one half under that culture.
            Assert.Equal(0.5f, screen.GetFloat("Brightness"));

            // The lamp is green while the power is on and red once the switch is turned off.
            Assert.Equal(Color.green, Find<MeshRenderer>("PowerLamp").sharedMaterial.color);
            Run("click PowerSwitchModel", "wait 2.7");
            Assert.Equal(Color.red, Find<MeshRenderer>("PowerLamp").sharedMaterial.color);
        }

        [Fact]
        public void ShowOnClickShowsItsTargetLaterButNotThroughTheUI()
        {
            LoadSim();
            // The press on the computer is released directly, and the next click lands on the
            // PrevPage button. The screen is still hidden 0.3 s later, so a click through the UI
            // doesn't show it.
            Run("hover Computer", "press");
            EngineHost.ReleaseMouse(0);
            Run("button PrevPage", "wait 0.3");
            Assert.False(Shown("ComputerScreen"));

            // A real click shows the screen after a delay: hidden at 0.1 s, shown by 0.25 s.
            Run("click Computer", "wait 0.1");
            Assert.False(Shown("ComputerScreen"));
            Run("wait 0.15");
            Assert.True(Shown("ComputerScreen"));
        }

        [Fact]
        public void WrongToolWarnsAndAClickAwayCancelsTheCountdown()
        {
            LoadSim();
            // Without the right tool a click only warns. The wrong-tool hint shows, the Tools
            // button plays UIJump and no countdown starts. The hint is still up at 2.8 s and gone
            // by 3.1 s.
            Run("click ScrewModel");
            Assert.True(Shown("HintWrongTool"));
            Assert.False(Shown("HintDisassemblyPart"));
            Assert.True(Find<Animation>("Tools").IsPlaying("UIJump"));
            Assert.False(Shown("Progress"));
            Run("wait 2.8");
            Assert.True(Shown("HintWrongTool"));
            Run("wait 0.3");
            Assert.False(Shown("HintWrongTool"));

            Take("Screwdriver");
            // One second into the countdown, a press and release away from the model cancels it.
            // Three seconds later the screw is still bound.
            Run("click ScrewModel", "wait 1", "mouse 10 10", "press", "release");
            Assert.False(Shown("Progress"));
            Run("wait 3");
            Assert.Equal("Bind", Part("Screw").modelState);
        }

        [Fact]
        public void TakingAPartThatCannotBeFittedShowsTheDialog()
        {
            OpenFuse();
            // With the screw and the cover both out, taking the screw shows the can't-assemble
            // dialog and leaves the screw in Disassembly.
            Run("button Parts", "button WelcomeClose", "button ScrewStorage", "button Take");
            Assert.True(Shown("CantAssemblyDialog"));
            Assert.Equal(SimPart.WorkState.Disassembly, Part("Screw").workState);
            Run("button CantAssemblyClose");
            Assert.False(Shown("CantAssemblyDialog"));
        }
    }
}
