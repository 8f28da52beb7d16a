/*
 * Drives a session through typed clicks, key presses and field entries, then checks the graph's
 * bar labels, bar heights and speaker responses, and the mirror points of walls and the roof. Bar
 * heights are turned back into decibels above the graph's minimum level, so volume, preset, model,
 * mute, phase and distance can be compared as numbers. Each test builds its own session, and the
 * two helpers open the graph settings or the default speaker's panel before any assertion runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static U;

// Graph settings, the SPL graph, speaker responses; reflections.
public class GraphTests : SceneTests
{
    /// <summary>
    /// Leaves the start screen through its no button, then opens the settings panel and from it the
    /// graph settings window.
    /// </summary>
    static Session OpenGraphSettings()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/TopBar/settingsButton", "click Canvas/SettingPanel/showGraphSettingsButton");
        return s;
    }

    /// <summary>
    /// Tilting the view 8 degrees down puts the reticle on the default speaker, and firing there
    /// opens that speaker's panel.
    /// </summary>
    static Session OpenSpeakerPanel()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton", "mouse 0 -8", "key Fire");
        Assert.True(Shown(s, P));
        return s;
    }

    [Fact]
    public void GraphSettingsShapeTheGraphAndTheSpeakersFollow()
    {
        Session s = OpenGraphSettings();
        Run(s, $"type {G}/NumFreqsFieldRow/NumFreqsField 5", $"type {G}/MinFreqFieldRow/MinFreqField 40",
            $"type {G}/numYLabelsField 4", $"type {G}/MinSPLField 80");
        // Five bars spaced evenly on a log scale from 40 to 200 Hz step by a factor of 5^(1/4),
        // about 1.495, giving 40, 59.8, 89.4, 133.7 and 200, shown rounded.
        Assert.Equal(new[] { "40", "60", "89", "134", "200" }, BarLabels(s));
        // Four labels from a minimum of 80 step by 10 dB, and the minimum itself gets no label.
        Assert.Equal("90 100 110 120", YLabels(s));
        // The speaker's response is sampled once per bar, so its length follows the number of
        // frequencies.
        Assert.Equal(5, Speakers(s)[0].FreqResp.len);

        // With music notes on, the frequency rows give way to MIDI note rows.
        Run(s, $"click {G}/useMusicNotesToggle", $"type {G}/MaxMIDINoteFieldRow/MaxMIDINoteField 36");
        Assert.False(Shown(s, $"{G}/MinFreqFieldRow"));
        // A highest note of 36 with a lowest note of 24 gives the 13 notes 24 through 36, one bar
        // each.
        Assert.Equal(13, BarLabels(s).Length);
        // By the usual 440·2^((n−69)/12), note 24 is about 32.7 Hz and shows as "C1 33", and note
        // 36 is about 65.4 Hz and shows as "C2 65".
        Assert.Equal(("C1 33", "C2 65"), (BarLabels(s)[0], BarLabels(s)[12]));
        Assert.Equal("MAX MIDI NOTE: 65.4Hz", Text(s, $"{G}/MaxMIDINoteDisplayText"));
        Assert.Equal(13, Speakers(s)[0].FreqResp.len);

        Run(s, $"click {G}/normalizePlotToggle", $"type {G}/plotHField 0.5");
        Assert.False(Shown(s, $"{G}/MaxSPLField"));
        // A normalized plot makes the loudest bar fill the chart, which is PlotHeight × 1080 = 0.5
        // × 1080 = 540 units high, within 1.
        Assert.Equal(540f, s.Scene.Graph.bars.Max(b => b.Bar.rectTransform.sizeDelta.y), 1);   // tallest bar at the top
    }

    [Fact]
    public void GraphSettingsRefuseAMinimumAtOrAboveTheMaximum()
    {
        Session s = OpenGraphSettings();
        // From the 20 to 200 Hz default, a minimum equal to the maximum, a minimum above it and a
        // maximum equal to the minimum are all refused.
        foreach (string line in new[] { "MinFreqFieldRow/MinFreqField 200", "MinFreqFieldRow/MinFreqField 300", "MaxFreqFieldRow/MaxFreqField 20" })
        {
            Run(s, $"type {G}/{line}");
            Assert.Equal((20f, 200f), (s.Scene.Prefs.MinFreq, s.Scene.Prefs.MaxFreq));
        }
        // A refused entry is put back in the field, not left as typed.
        Assert.Equal(("20", "200"), (Text(s, $"{G}/MinFreqFieldRow/MinFreqField"), Text(s, $"{G}/MaxFreqFieldRow/MaxFreqField")));
        // Ten bars by default, so index 9 is the top of the range.
        Assert.Equal(("20", "200"), (BarLabels(s)[0], BarLabels(s)[9]));

        Run(s, $"click {G}/useMusicNotesToggle", $"type {G}/MinMIDINoteFieldRow/MinMIDINoteField 49", $"type {G}/MaxMIDINoteFieldRow/MaxMIDINoteField 23");
        // A lowest note of 49 above the highest of 48, and a highest of 23 below the lowest of 24,
        // are both refused.
        Assert.Equal((24, 48), (s.Scene.Prefs.MIDILowNote, s.Scene.Prefs.MIDIHighNote));
        Assert.Equal("24", Text(s, $"{G}/MinMIDINoteFieldRow/MinMIDINoteField"));
        // Unlike frequencies, equal lowest and highest notes are taken and give a single bar.
        Run(s, $"type {G}/MinMIDINoteFieldRow/MinMIDINoteField 48");   // one note is a range
        Assert.Single(BarLabels(s));
    }

    // The octave step of a MIDI note field stores the note, so the other field compares against it
    // and the range cannot turn upside down.
    [Fact]
    public void MidiOctaveStepKeepsTheNoteRangeInOrder()
    {
        Session s = OpenGraphSettings();
        // The double plus step adds an octave, so the lowest note goes from 24 to 36.
        Run(s, $"click {G}/useMusicNotesToggle", $"click {G}/MinMIDINoteFieldRow/MinMIDINoteField/doublePlus");
        Assert.Equal(36, s.Scene.Prefs.MIDILowNote);
        // A highest note of 30 now lies below the stored lowest note of 36.
        Run(s, $"type {G}/MaxMIDINoteFieldRow/MaxMIDINoteField 30");
        Assert.True(s.Scene.Prefs.MIDIHighNote >= s.Scene.Prefs.MIDILowNote,
            $"notes {s.Scene.Prefs.MIDILowNote}..{s.Scene.Prefs.MIDIHighNote}");
        Assert.NotEmpty(s.Scene.Graph.bars);
    }

    [Fact]
    public void GraphFollowsListenerSpeakersAndReflectionsEachFrame()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton");
        // After the start screen the default speaker and wall are present, and every bar stands
        // more than 20 dB above the minimum.
        float[] start = Db(s);
        Assert.All(start, v => Assert.True(v > 20f));

        Run(s, "click Canvas/TopBar/deleteAllButton", "click Canvas/DeleteAll/deleteAllWallsButton");
        float[] noWall = Db(s);
        // Removing the wall changes the levels, so its reflection was part of the sum.
        Assert.NotEqual(start, noWall);   // the wall's reflection counted

        // Holding S for 30 frames walks back from z = 5, away from the speaker at z = 15.
        Run(s, "hold S 30");   // walking away from the speaker
        Assert.True(s.Scene.Prefs.PlayerPosition.z < 4f);
        // The larger distance must lower every bar by more than 1 dB.
        Assert.All(Db(s).Zip(noWall), p => Assert.True(p.First < p.Second - 1f));

        Run(s, "click Canvas/TopBar/deleteAllButton", "click Canvas/DeleteAll/deleteAllSpeakersButton");
        // With no speakers every bar has zero height.
        Assert.All(Db(s), v => Assert.Equal(0f, v));
    }

    [Fact]
    public void VolumePresetModelAndMuteShapeASpeakersResponse()
    {
        Session s = OpenSpeakerPanel();
        // Levels of the default speaker at full volume, kept as the reference.
        float[] flat = Db(s);
        Run(s, $"type {P}/volumePField 0.5");
        float[] half = Db(s);
        // A volume of 0.5 is 20·log10(0.5) = −6.02 dB, so every bar drops by that amount within
        // 0.05.
        Assert.All(flat.Zip(half), p => Assert.Equal(p.First - 6.02f, p.Second, 0.05f));

        Run(s, $"pick {P}/presetDropdown 1");   // 80 Hz low-pass
        float[] lp = Db(s);
        // Bar 0 is 20 Hz, well below the 80 Hz corner, so it stays within 0.1 dB.
        Assert.Equal(half[0], lp[0], 0.1f);
        // Bar 9 is 200 Hz, above the corner, and must fall by more than 20 dB.
        Assert.True(lp[9] < half[9] - 20f, $"200 Hz: {half[9]} -> {lp[9]}");

        Run(s, $"pick {P}/speakerSelectDropdown 1");   // SSP121: 4 dB more, other crossover
        float[] model = Db(s);
        // Bar 4 is about 20·10^(4/9) ≈ 55.7 Hz, where only the 4 dB gain difference between the
        // models shows.
        Assert.InRange(model[4] - lp[4], 3.5f, 4.5f);
        // At 20 Hz the other crossover shifts the level by more than 1 dB away from a plain 4 dB
        // step.
        Assert.True(System.Math.Abs(model[0] - lp[0] - 4f) > 1f, $"20 Hz: {lp[0]} -> {model[0]}");

        Run(s, $"click {P}/muteToggle");
        Assert.All(Db(s), v => Assert.Equal(0f, v));
    }

    // A muted speaker stays silent when its volume, phase or the frequencies change.
    [Fact]
    public void MutedSpeakerStaysSilentWhenItsSettingsChange()
    {
        Session s = OpenSpeakerPanel();
        // Mute comes first, so the later volume and phase changes must not bring the sound back.
        Run(s, $"click {P}/muteToggle", $"type {P}/volumePField 0.5", $"click {P}/phaseInvertToggle");
        Assert.True(Speakers(s)[0].muted);
        Assert.All(Db(s), v => Assert.Equal(0f, v));
    }

    [Fact]
    public void TwoSpeakersInOppositePhaseAtOnePlaceCancel()
    {
        var s = new Session();
        // Builds a second speaker 40 degrees down the view, leaves the build tool with Escape and
        // fires again to open the new speaker's panel.
        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/Tools/BuildSubTool", "click Canvas/SpeakerToBuild/buildButton",
            "mouse 0 -40", "key Fire", "key Escape", "key Fire");   // the new speaker's panel
        // Moving the new speaker to 15 in the panel's second coordinate sets its z and puts it on
        // the default speaker at (5, 0, 15).
        Run(s, $"type {P}/yPosPField 15", $"click {P}/okButton");
        Assert.Equal(2, Speakers(s).Length);
        Near(Speakers(s)[0].transform.position, Speakers(s)[1].transform.position);
        // Two speakers in phase at one place add up, so every bar stays above 20 dB.
        Assert.All(Db(s), v => Assert.True(v > 20f));

        // Raising the view by 32 brings the pitch back to −8 and aims at the speakers; inverting
        // one speaker's phase cancels the pair to zero in every bar.
        Run(s, "mouse 0 32", "key Fire", $"click {P}/phaseInvertToggle");
        Assert.All(Db(s), v => Assert.Equal(0f, v));
    }

    [Fact]
    public void WallAndRoofMirrorPointsInTheirPlanes()
    {
        var s = new Session();
        // Firing straight ahead after the start screen opens the wall's panel, and setting both
        // end coordinates to 10 puts the wall along z = 10.
        Run(s, "click Canvas/StartScreen/noButton", "key Fire", $"type {W}/startYPField 10", $"type {W}/endYPField 10", $"click {W}/okButton");
        Wall wall = Walls(s).Single();
        // Mirroring across z = 10 takes z = 5 to 2·10 − 5 = 15, with x and y unchanged.
        Near(new Vector3(3f, 1f, 15f), wall.Reflect(new Vector3(3f, 1f, 5f)));

        Run(s, "click Canvas/TopBar/settingsButton", "click Canvas/SettingPanel/Ceiling/ceilingArrowBtn",
            "click Canvas/SettingPanel/ceilingOnOff/Roof/roofOnToggle");
        Roof roof = s.Scene.Surfaces.roof;
        Assert.True(roof.gameObject.activeSelf);
        // The image of y = 1 at y = 5 puts the default roof at height 3, since 2·3 − 1 = 5.
        Near(new Vector3(2f, 5f, 4f), roof.Reflect(new Vector3(2f, 1f, 4f)));

        Run(s, "type Canvas/SettingPanel/ceilingHeight/roofHIF 4");
        // At a roof height of 4 the same point mirrors to 2·4 − 1 = 7.
        Near(new Vector3(2f, 7f, 4f), roof.Reflect(new Vector3(2f, 1f, 4f)));
    }
}
