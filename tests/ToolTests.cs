/*
 * Uses each tool against whatever the reticle meets and checks where speakers and walls end up,
 * which materials mark them and what state the tools are left in. Positions are worked out from
 * the player at (5, 0, 5) and how far down the view is tilted, because the reticle meets the floor
 * 1.7 / tan(pitch) ahead. Mouse moves add up, so each test's pitch is the sum of its earlier
 * moves.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static U;

// The tools.
public class ToolTests : SceneTests
{
    /// <summary>
    /// The model picker window that the build tool opens.
    /// </summary>
    const string B = "Canvas/SpeakerToBuild";

    // How far ahead of the player the reticle meets the floor when looking down by pitch degrees.
    static float Ahead(float pitch) => 1.7f / (float)System.Math.Tan(pitch * System.Math.PI / 180);

    /// <summary>
    /// The build tool asks for a model each time it is picked until "don't show again" is clicked,
    /// and it places at the reticle.
    /// </summary>
    [Fact]
    public void BuildSpeakerToolAsksForTheModelUntilToldNotToAndPlacesAtTheReticle()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/Tools/BuildSubTool");
        Assert.True(Shown(s, B));
        Run(s, $"click {B}/closeButton");   // closing the picker hides the ghost, so PlaceSub aims at the reticle
        Assert.False(Shown(s, "GhostItems/GhostSub"));
        Run(s, "mouse 0 -30", "key PlaceSub");
        // Tilting 30 degrees down puts the new speaker 1.7 / tan 30° ≈ 2.94 ahead, at z ≈ 7.94;
        // index 1 because the default speaker holds index 0.
        Near(new Vector3(5f, 0f, 5f + Ahead(30)), Speakers(s)[1].transform.position);

        Run(s, "click Canvas/Tools/BuildSubTool");
        Assert.True(Shown(s, B));
        // A further −10 makes the pitch 40, so the speaker lands about 2.03 ahead.
        Run(s, $"pick {B}/speakerSelectDropdown 1", $"click {B}/noShowAgain", $"click {B}/buildButton", "mouse 0 -10", "key Fire");
        Assert.Equal(PlayerTool.PT_BUILD_SUB, s.Scene.Player.GetPlayerTool());
        PointSource placed = Speakers(s)[2];
        Assert.Equal(SpeakerModel.SSP121, placed.GetSpeakerModel());
        Near(new Vector3(5f, 0f, 5f + Ahead(40)), placed.transform.position);

        Run(s, "key Escape");
        Assert.Equal(PlayerTool.PT_SELECT, s.Scene.Player.GetPlayerTool());
        // Escape switches back to the select tool, which is the first entry in the tool list.
        Assert.True(s.Scene.Tools[0].isOn);
        // After "don't show again" the build tool is chosen without the picker.
        Run(s, "click Canvas/Tools/BuildSubTool");
        Assert.False(Shown(s, B));
        Assert.Equal(PlayerTool.PT_BUILD_SUB, s.Scene.Player.GetPlayerTool());
    }

    // Stacking goes up from speaker to speaker; it stops at the roof, and where a speaker flown
    // from the roof leaves no room above the stack.
    [Fact]
    public async Task StackingStopsAtTheRoofAndWhereThereIsNoRoom()
    {
        var s = new Session();
        // Builds a room with a 2.2184 high roof and no speaker, then places three speakers with
        // PlaceSub from two pitches.
        Run(s, "click Canvas/StartScreen/yesButton", "type Canvas/RoomPanel/ceilingHeight 2.2184", "click Canvas/RoomPanel/Roof/roofOnToggle",
            "click Canvas/RoomPanel/okButton", "click Canvas/Tools/BuildSubTool", $"click {B}/closeButton",
            "mouse 0 -30", "key PlaceSub", "mouse 0 10", "key PlaceSub", "key PlaceSub");
        // Each stacked speaker sits 1.2 above the one below.
        Assert.Equal(new[] { 0f, 1.2f, 2.4f }, Speakers(s).Select(p => (float)System.Math.Round(p.transform.position.y, 2)));

        // Turning 30 degrees and tilting −30 places a speaker on the floor, tilting up by 40
        // places one flown from the roof, and the last move levels the view.
        Run(s, "mouse 30 -10", "key PlaceSub", "mouse 0 40", "key PlaceSub", "mouse 0 -10");   // on the floor, then flown above it
        // Runs on a worker task so that a placement that never returns fails the test after 10
        // seconds rather than stopping the run.
        Task place = Task.Run(() => Run(s, "key PlaceSub"));
        Assert.Same(place, await Task.WhenAny(place, Task.Delay(10000)));   // placing ends
        // The sixth speaker is ground stacked at 1.2, on top of the floor speaker.
        Assert.Equal((SubMode.GroundStack, 1.2f), (Speakers(s)[5].GetSubMode(), Speakers(s)[5].transform.position.y));
    }

    [Fact]
    public void MuteMoveSelectAndBuildWallToolsActWhereTheReticlePoints()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/Tools/MuteTool", "mouse 0 -8", "key Fire");
        PointSource sub = Speakers(s)[0];
        Assert.True(sub.muted);
        // The mute tool also swaps the speaker's material.
        Assert.Equal("Muted", Material(sub));

        // Fire picks the speaker up and the second Fire, at a pitch of −28, puts it down about 1.7
        // / tan 28° ≈ 3.2 ahead.
        Run(s, "click Canvas/Tools/MoveTool", "key Fire", "mouse 0 -20", "key Fire");   // pick up, carry, put down
        // While carried the material is not the default one, and putting the speaker down restores
        // it.
        Assert.Equal("SpeakerDefault", Material(sub));
        Near(new Vector3(5f, 0f, 5f + Ahead(28)), sub.transform.position);

        // Raising by 28 levels the view onto the wall, which the select tool opens in its panel.
        Run(s, "click Canvas/Tools/SelectTool", "mouse 0 28", "key Fire");   // the wall ahead
        Assert.True(Shown(s, W));

        Run(s, "click Canvas/Tools/BuildWallTool", "mouse 0 -45", "key Fire");   // the floor before the speaker
        Assert.Equal(2, Walls(s).Length);
        // At −45 the new wall stands 1.7 / tan 45° = 1.7 ahead, at z = 6.7.
        Assert.Equal(5f + Ahead(45), Walls(s)[1].transform.position.z, 0.05f);
    }

    [Fact]
    public void DeleteToolMarksFirstMovesTheMarkAndDeletesOnTheSecondFire()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/Tools/DeleteTool", "mouse 0 -8", "key Fire");
        PointSource sub = Speakers(s)[0];
        Wall wall = Walls(s)[0];
        // The first Fire only marks the speaker, which stays active.
        Assert.Equal("ToDelete", Material(sub));
        Assert.True(sub.gameObject.activeSelf);

        Run(s, "mouse 0 8", "key Fire");   // the wall behind
        // Firing at another object moves the mark to it and restores the first one's material.
        Assert.Equal(("SpeakerDefault", "ToDelete"), (Material(sub), Material(wall)));

        // A second Fire at the marked wall deactivates it, and the speaker it passed over is kept.
        Run(s, "key Fire");
        Assert.False(wall.gameObject.activeSelf);
        Assert.True(sub.gameObject.activeSelf);
    }

    [Fact]
    public void NinthSpeakerIsNotPlacedWhenThePoolOfEightIsFull()
    {
        var s = new Session();
        // The build picker's build button chooses the model and keeps the build tool, so each
        // later Fire places another speaker.
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/Tools/BuildSubTool", $"click {B}/buildButton", "mouse 0 -40");
        for (int i = 0; i < 7; i++)
        {
            Run(s, "key Fire");
        }
        Vector3[] before = Speakers(s).Select(p => p.transform.position).ToArray();
        // The default speaker plus seven placed fills the pool of eight.
        Assert.Equal(8, before.Length);
        // The ninth Fire is logged and changes no speaker's position.
        string log = Log(() => Run(s, "key Fire"));
        Assert.Equal(before, Speakers(s).Select(p => p.transform.position));
        Assert.Contains("too many subs", log);
    }
}
