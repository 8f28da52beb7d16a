/*
 * Walks the speaker panel through every field of the speaker it was opened on, then reads the
 * result from the session's text summary and the scene objects. Opening the panel puts the player
 * into interface mode, and closing it returns play mode with the select tool.
 */
using Xunit;
using static U;

// The speaker panel.
public class SpeakerTests : SceneTests
{
    [Fact]
    public void SpeakerPanelEditsEverySettingOfTheSelectedSpeaker()
    {
        var s = new Session();
        // Tilting 8 degrees down puts the reticle on the default speaker.
        Run(s, "click Canvas/StartScreen/noButton", "mouse 0 -8", "key Fire");
        Assert.Equal(PlayerMode.UI_MODE, s.Scene.Player.GetPlayerMode());
        Run(s, $"click {P}/closeButton");
        Assert.False(Shown(s, P));
        Assert.Equal(PlayerMode.PLAY_MODE, s.Scene.Player.GetPlayerMode());
        Run(s, "key Fire");
        Assert.Equal("Sub", Text(s, $"{P}/speakerNameField"));
        // "three" is typed after "3", so the field has an earlier valid value to fall back to.
        Run(s, $"type {P}/speakerNameField Bass", $"pick {P}/speakerSelectDropdown 1", $"type {P}/xPosPField 3", $"type {P}/xPosPField three");
        Assert.Equal("3.00", Text(s, $"{P}/xPosPField"));   // text that is not a number gives way to the value
        Run(s, $"type {P}/yPosPField 12", $"type {P}/delayPField 2.5", $"type {P}/volumePField 0.5", $"pick {P}/presetDropdown 1",
            $"click {P}/phaseInvertToggle", $"click {P}/muteToggle", $"click {P}/okButton");
        // The summary line gathers the name, model, preset, position, mode, volume, delay and both
        // flags in one string.
        Assert.Contains("#0 \"Bass\" SSP121 preset \"80 Hz LP\" at (3.00, 0.00, 12.00) GroundStack volume 0.50 delay 2.50 ms MUTED PHASE-INVERTED",
            Run(s, "show"));
        Assert.False(Shown(s, P));
        Assert.Equal((PlayerMode.PLAY_MODE, PlayerTool.PT_SELECT), (s.Scene.Player.GetPlayerMode(), s.Scene.Player.GetPlayerTool()));
    }

    // The panel of a second speaker shows that speaker's phase, not the first one's.
    [Fact]
    public void SpeakerPanelShowsEachSpeakersOwnPhase()
    {
        var s = new Session();
        // Inverts the first speaker's phase, then builds a second speaker 40 degrees down and
        // opens its panel.
        Run(s, "click Canvas/StartScreen/noButton", "mouse 0 -8", "key Fire", $"click {P}/phaseInvertToggle", $"click {P}/okButton",
            "click Canvas/Tools/BuildSubTool", "click Canvas/SpeakerToBuild/buildButton", "mouse 0 -32", "key Fire", "key Escape", "key Fire");
        Assert.True(Shown(s, P));
        Assert.Equal("Sub", Text(s, $"{P}/speakerNameField"));
        // The second speaker lands 1.7 / tan 40° ≈ 2.03 ahead of the player at z = 5, giving 7.03.
        Assert.Equal("7.03", Text(s, $"{P}/yPosPField"));   // the new speaker's panel
        Assert.False(Speakers(s)[1].phaseInverted);
        // Both the speaker's flag and the panel's toggle must be off, because the first speaker's
        // panel was left with the toggle on.
        Assert.False(s.Find($"{P}/phaseInvertToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }
}
