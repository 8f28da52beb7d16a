/*
 * Opens each window reachable from the top bar and the settings panel, edits it, and checks the
 * scene, the stored preferences and which windows stay shown. Start clears the start screen with
 * its no button, leaving the default wall and the speaker at (5, 0, 15) with the player at (5, 0,
 * 5). The save and load test points the data path at a temporary folder and puts it back
 * afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static U;

// Settings, wall panel, table, delete/reset/quit/about, move player, dev.
public class WindowTests : SceneTests
{
    const string S = "Canvas/SettingPanel";

    static Session Start()
    {
        var s = new Session();
        Run(s, "click Canvas/StartScreen/noButton");
        return s;
    }

    [Fact]
    public void SettingsPanelFoldsSetsUnitsRoofAndTogglesAndOpensItsWindows()
    {
        Session s = Start();
        Run(s, "click Canvas/TopBar/settingsButton");
        // Sections of the settings panel start folded, and their arrow buttons unfold them.
        Assert.False(Shown(s, $"{S}/unitsPanel"));
        Run(s, $"click {S}/Preferences/preferenceArrowBtn", $"click {S}/Ceiling/ceilingArrowBtn");
        Assert.True(Shown(s, $"{S}/unitsPanel") && Shown(s, $"{S}/ceilingOnOff") && !Shown(s, $"{S}/Preferences/Folded"));

        // Feet are chosen before the roof height is typed, so 13.1 is read as feet.
        Run(s, $"click {S}/unitsPanel/Units/feetToggle", $"click {S}/ceilingOnOff/Roof/roofOnToggle",
            $"type {S}/ceilingHeight/roofHIF 13.1", $"click {S}/preferenceRotateSub/rotateSubToggle",
            $"click {S}/preferenceFullScreen/fullscreenToggle");
        Assert.Equal(Units.FEET, s.Scene.Prefs.DistanceUnits);
        Assert.True(s.Scene.Surfaces.roof.gameObject.activeSelf);
        // 13.1 ft × 0.3048 ≈ 3.99 m, and the existing wall takes the roof's height too.
        Assert.Equal(3.99f, s.Scene.Surfaces.roof.GetHeight(), 0.01f);   // 13.1 ft
        Assert.Equal(3.99f, Walls(s)[0].transform.localScale.y, 0.01f);
        Assert.True(s.Scene.Prefs.RotateSubOnPlacement);
        Assert.True(s.Scene.Prefs.IsFullscreen);
        Assert.Equal(FullScreenMode.ExclusiveFullScreen, Screen.fullScreenMode);

        // Both sections are folded again and the settings are closed and reopened, so the fold
        // state must outlast the window.
        Run(s, $"click {S}/Preferences/preferenceArrowBtn", $"click {S}/Ceiling/ceilingArrowBtn",
            "click Canvas/TopBar/settingsButton", "click Canvas/TopBar/settingsButton");
        Assert.False(Shown(s, $"{S}/unitsPanel"));
        Assert.True(Shown(s, $"{S}/Preferences/Folded"));
        Assert.False(Shown(s, $"{S}/ceilingHeight"));   // the roof is on, but its section is folded
        // Each settings button must open its own window; the room button opens the reset warning
        // first.
        foreach (var (button, window) in new[] { ("triggerAbout", "About"), ("roomWizardButton", "ResetRoomWarning"),
            ("setPlayerPosButton", "MovePlayer"), ("showGraphSettingsButton", "GraphSettings"), ("showDevPanelButton", "Dev") })
        {
            Run(s, $"click {S}/{button}");
            Assert.True(Shown(s, "Canvas/" + window), window);
        }
    }

    // The settings button opens the settings while another tool is in use (it turns the select
    // tool on, whose handler hides the settings window).
    [Fact]
    public void SettingsButtonOpensTheSettingsWhileAnotherToolIsInUse()
    {
        Session s = Start();
        // The delete tool is in use when the settings button is clicked.
        Run(s, "click Canvas/Tools/DeleteTool", "click Canvas/TopBar/settingsButton");
        Assert.True(Shown(s, S));
    }

    [Fact]
    public void WallPanelSetsNameEndsAndHeight()
    {
        Session s = Start();
        // Firing straight ahead after the start screen hits the default wall.
        Run(s, "key Fire");
        Assert.True(Shown(s, W));
        Assert.Equal(PlayerMode.UI_MODE, s.Scene.Player.GetPlayerMode());
        // The panel's second coordinate is the floor plane's z, so the ends become (0, 10) and (6,
        // 12).
        Run(s, $"type {W}/wallNameField Back", $"type {W}/startYPField 10", $"type {W}/endXPField 6", $"type {W}/endYPField 12",
            $"type {W}/wallHPField 2.5", $"click {W}/okButton");
        Wall wall = Walls(s).Single();
        Assert.Equal("Back", wall.GetSurfaceName());
        Assert.Equal("(0.0, 10.0)-(6.0, 12.0)", Ends(wall));
        // The height sets the y scale, and the centre goes to half of it.
        Assert.Equal((2.5f, 1.25f), (wall.transform.localScale.y, wall.transform.position.y));
        Assert.False(Shown(s, W));
        Assert.Equal(PlayerMode.PLAY_MODE, s.Scene.Player.GetPlayerMode());
    }

    [Fact]
    public void TableEditsSpeakersInTabsAAndBAndWallsInTabC()
    {
        Session s = Start();
        // Rows are clones, so their names end in "(Clone)"; each path names the first row of its
        // tab.
        string a = $"{T}/container_A/TabARow(Clone)", b = $"{T}/container_B/TabBRow(Clone)", c = $"{T}/container_C/TabCRow(Clone)";
        Run(s, "click Canvas/Tools/TableTool");
        Assert.Equal(PlayerMode.EDIT_TABLE_MODE, s.Scene.Player.GetPlayerMode());
        Assert.True(Shown(s, a) && !Shown(s, b));
        Run(s, $"type {a}/speakerNameField Left", $"pick {a}/speakerSelectDropdown 1", $"type {a}/speakerXPos 2",
            $"click {T}/Tabs/tab_B", $"pick {b}/presetDropdown 1", $"type {b}/delayField 3", $"type {b}/volumeField 0.5", $"click {b}/muteToggle",
            $"click {T}/Tabs/tab_C", $"type {c}/wallHPField 4");
        Assert.True(Shown(s, c) && !Shown(s, a));
        string screen = Run(s, "show");
        // Only x was changed, so the speaker keeps its default z of 15.
        Assert.Contains("#0 \"Left\" SSP121 preset \"80 Hz LP\" at (2.00, 0.00, 15.00) GroundStack volume 0.50 delay 3.00 ms MUTED", screen);
        Assert.Equal(4f, Walls(s)[0].transform.localScale.y);

        // Deleting from tab A goes through the confirm window, then Escape closes the table and
        // returns the player to play mode.
        Run(s, $"click {T}/Tabs/tab_A", $"click {a}/deleteButton", "click Canvas/ConfirmDelete/confirmDeleteButton", "key Escape");
        Assert.Empty(Speakers(s));
        Assert.False(Shown(s, T));
        Assert.Equal((PlayerMode.PLAY_MODE, PlayerTool.PT_SELECT), (s.Scene.Player.GetPlayerMode(), s.Scene.Player.GetPlayerTool()));
    }

    [Fact]
    public void OpeningTheTableRefreshesAMovedWallsRow()
    {
        Session s = Start();
        // The wall's ends are changed in its panel before the table is first opened.
        Run(s, "key Fire", $"type {W}/startYPField 10", $"type {W}/endYPField 10", $"click {W}/okButton", "click Canvas/Tools/TableTool");
        string row = $"{T}/container_C/TabCRow(Clone)";
        // The row shows the wall's new ends, so rows are filled when the table opens.
        Assert.Equal(("10.00", "10.00"), (Text(s, $"{row}/startYPField"), Text(s, $"{row}/endYPField")));
    }

    [Fact]
    public void DeleteAllResetAboutAndQuitWindowsDoWhatTheySay()
    {
        Session s = Start();
        Run(s, "click Canvas/TopBar/deleteAllButton", "click Canvas/DeleteAll/deleteAllWallsButton");
        Assert.Empty(Walls(s));
        Assert.Single(Speakers(s));
        Run(s, "click Canvas/TopBar/deleteAllButton", "click Canvas/DeleteAll/deleteAllSpeakersButton");
        Assert.Empty(Speakers(s));
        Run(s, "click Canvas/TopBar/resetButton", "click Canvas/Reset/resetButton");
        // Reset brings back one speaker and one wall, the speaker at its default place.
        Assert.Equal((1, 1), (Speakers(s).Length, Walls(s).Length));
        Near(new Vector3(5f, 0f, 15f), Speakers(s)[0].transform.position);
        Assert.False(Shown(s, "Canvas/Reset"));
        Run(s, "click Canvas/TopBar/deleteAllButton", "click Canvas/DeleteAll/deleteEverythingButton");
        Assert.Equal((0, 0), (Speakers(s).Length, Walls(s).Length));

        Run(s, "click Canvas/TopBar/settingsButton", $"click {S}/triggerAbout", "click Canvas/About/okButton");
        Assert.False(Shown(s, "Canvas/About"));
        Run(s, "click Canvas/TopBar/quitButton", "click Canvas/Quit/cancelButton");
        // Cancel leaves the session running; only the quit button sets Quit.
        Assert.False(s.Quit);
        Run(s, "click Canvas/TopBar/quitButton", "click Canvas/Quit/quitButton");
        Assert.True(s.Quit);
    }

    [Fact]
    public void ConfirmDeleteCancelKeepsTheSpeakerAndConfirmDeletesIt()
    {
        Session s = Start();
        Run(s, "mouse 0 -8", "key Fire", $"click {P}/deleteButton");
        // The confirm window says which kind of object is about to go.
        Assert.Contains("SPEAKER", Text(s, "Canvas/ConfirmDelete/displayText"));
        Run(s, "click Canvas/ConfirmDelete/cancelDeleteButton");
        Assert.Single(Speakers(s));
        Assert.False(Shown(s, "Canvas/ConfirmDelete"));
        // Cancelling returns to the speaker's panel instead of closing it.
        Assert.True(Shown(s, P));

        Run(s, $"click {P}/deleteButton", "click Canvas/ConfirmDelete/confirmDeleteButton");
        Assert.Empty(Speakers(s));
        Assert.False(Shown(s, P));
        Assert.Equal(PlayerMode.PLAY_MODE, s.Scene.Player.GetPlayerMode());
    }

    [Fact]
    public void MovePlayerWindowMovesLiveOkKeepsAndCancelRestores()
    {
        Session s = Start();
        const string M = "Canvas/MovePlayer";
        // Each typed value moves the player at once; the second field sets z.
        Run(s, "click Canvas/TopBar/settingsButton", $"click {S}/setPlayerPosButton", $"type {M}/xPosPField 3", $"type {M}/yPosPField 8");
        Near(new Vector3(3f, 0f, 8f), s.Scene.Prefs.PlayerPosition);
        Run(s, $"click {M}/cancelButton");
        // Cancel puts back the position from before the window opened, (5, 0, 5).
        Near(new Vector3(5f, 0f, 5f), s.Scene.Prefs.PlayerPosition);
        Run(s, $"click {S}/setPlayerPosButton", $"type {M}/xPosPField 2", $"click {M}/okButton");
        // OK keeps the new x and leaves z at the restored 5.
        Near(new Vector3(2f, 0f, 5f), s.Scene.Prefs.PlayerPosition);
        Assert.False(Shown(s, M));
    }

    [Fact]
    public void DevPanelSavesPreferencesAndLoadsThemBack()
    {
        string dir = TempDir();
        // Saving and loading go through the persistent data path, so it is pointed at a fresh
        // folder and cleared in the finally block.
        Application.persistentDataPath = dir;
        try
        {
            Session s = Start();
            Run(s, "click Canvas/TopBar/settingsButton", $"click {S}/showDevPanelButton", "click Canvas/Dev/testSaveButton");
            // The saved text holds the default of ten frequencies.
            Assert.Contains("\"numFreqs\":10", File.ReadAllText(Path.Combine(dir, "prefs.txt")));
            Run(s, $"click {S}/showGraphSettingsButton", $"type {G}/NumFreqsFieldRow/NumFreqsField 4");
            // Four frequencies give four bars before the load.
            Assert.Equal(4, s.Scene.Graph.bars.Count);

            Run(s, "click Canvas/Dev/testLoadButton");
            // Loading restores ten frequencies, ten bars ending at 200 Hz, and levels above 20 dB.
            Assert.Equal(10, s.Scene.Prefs.NumFreqs);
            Assert.Equal(10, BarLabels(s).Length);
            Assert.Equal("200", BarLabels(s)[9]);
            Assert.All(Db(s), v => Assert.True(v > 20f));
        }
        finally
        {
            Application.persistentDataPath = null;
            Directory.Delete(dir, true);
        }
    }
}
