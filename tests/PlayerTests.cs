/*
 * Checks walking, looking, jumping and destroying a speaker by key, reading a measured response
 * file when a session starts, and the colours, icons and hover labels of the interface. The file
 * test builds a folder tree in a temporary directory, starts the session from there and counts the
 * warnings written to the error stream.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static U;

// Walking and looking, the measured response file, UI feedback.
public class PlayerTests : SceneTests
{
    [Fact]
    public void PlayerWalksLooksJumpsAndDestroysASpeakerByHoldingZ()
    {
        var s = new Session();
        // Holding W for 100 frames walks from (5, 0, 5) toward the default speaker at z = 15 and
        // stops at it.
        Run(s, "click Canvas/StartScreen/noButton", "hold W 100");
        Vector3 p = s.Scene.Prefs.PlayerPosition;
        Assert.True(p.z > 14.7f && p.z < 16f && Mathf.Abs(p.x - 5f) < 0.01f, p.ToString());   // at the speaker
        // Holding Z for two frames at the speaker removes it.
        Run(s, "hold Z 2");
        Assert.Empty(Speakers(s));

        // A 90 degree turn faces +x, so walking raises x above its start of 5.
        Run(s, "mouse 90 0", "hold W 30");
        Assert.Equal(90f, s.Scene.Camera.transform.rotation.eulerAngles.y, 0.5f);
        Assert.True(s.Scene.Prefs.PlayerPosition.x > 6f);
        // The camera rides 1.7 above the player's feet, the same eye height the tool tests use for
        // the reticle.
        Near(s.Scene.Prefs.PlayerPosition + new Vector3(0f, 1.7f, 0f), s.Scene.Camera.transform.position, 0.15f);   // camera at the head

        Run(s, "hold Space 5");
        Assert.True(s.Scene.Prefs.PlayerPosition.y > 0.2f);
        // After 60 idle frames the jump has landed back on the floor.
        Run(s, "frames 60");
        Assert.Equal(0f, s.Scene.Prefs.PlayerPosition.y, 0.01f);
    }

    [Fact]
    public void MeasuredResponseFileIsReadAtStartAndFaultyRowsAreWarned()
    {
        // The response folder is looked up under the current directory when a session starts, so
        // the directory is changed around the constructor and put back in the finally block before
        // deleting the tree.
        string dir = TempDir(), old = Directory.GetCurrentDirectory();
        string folder = Path.Combine(dir, "Assets", "Speaker Responses", "Tallafen SMAART");
        Directory.CreateDirectory(folder);
        // A title, a header, a full four column row, a two column row, a row starting with an
        // asterisk, a five column row and another full row.
        File.WriteAllLines(Path.Combine(folder, "Tallafen R4 P-1.txt"), new[]
        {
            "Tallafen R4", "Freq\tMag\tPhase\tTime", "20\t-3.5\t10\t0.1", "25\t-2", "*30\t1\t2\t3", "40\t1\t2\t3\t9", "50\t0.5\t-20\t0.2",
        });
        string log;
        try
        {
            Directory.SetCurrentDirectory(dir);
            // Only output written while the session is being built is captured.
            log = Log(() => new Session());
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
            Directory.Delete(dir, true);
        }
        // Only lines that begin with "[Warning]" or "[Error]" are counted.
        string[] warnings = log.Split('\n').Where(l => l.StartsWith("[Warning]") || l.StartsWith("[Error]")).ToArray();
        // The two and five column rows give one warning each; the other rows give none.
        Assert.Equal(2, warnings.Length);
        Assert.Contains("Error in line", warnings[0]);
        Assert.EndsWith("25\t-2", warnings[0].TrimEnd());
        Assert.EndsWith("40\t1\t2\t3\t9", warnings[1].TrimEnd());
    }

    [Fact]
    public void ToolIconsHoverLabelsToggleColoursAndTitleGradientFollowTheState()
    {
        var s = new Session();
        // Vertex colours run bottom left, top left, top right, bottom right, so the two purple
        // ones are at the bottom.
        Assert.Contains("vertex colours (0.45, 0.20, 0.80, 1.00) (1.00, 0.55, 0.00, 1.00) (1.00, 0.55, 0.00, 1.00) (0.45, 0.20, 0.80, 1.00)",
            s.Run("show Canvas/StartScreen/Title"));   // purple at the bottom, orange at the top

        Run(s, "click Canvas/StartScreen/noButton", "click Canvas/TopBar/settingsButton",
            "click Canvas/SettingPanel/Preferences/preferenceArrowBtn", "click Canvas/SettingPanel/unitsPanel/Units/feetToggle");
        const string units = "Canvas/SettingPanel/unitsPanel/Units";
        // The selected unit's label turns white and the other goes mid grey.
        Assert.Equal((Color.white, new Color(0.5f, 0.5f, 0.5f, 1f)), (Colour(s, $"{units}/feetToggle/Label"), Colour(s, $"{units}/meterToggle/Label")));

        Run(s, "hover Canvas/Tools/DeleteTool");
        Assert.True(Shown(s, "Canvas/Tools/DeleteTool/HoverLabel"));
        // Hovering an unselected tool shows its label in grey.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Colour(s, "Canvas/Tools/DeleteTool/HoverLabel"));
        Run(s, "click Canvas/Tools/DeleteTool");
        // Choosing the tool hides the hover label and turns it white.
        Assert.False(Shown(s, "Canvas/Tools/DeleteTool/HoverLabel"));
        Assert.Equal(Color.white, Colour(s, "Canvas/Tools/DeleteTool/HoverLabel"));
        string Icon(string tool) => s.Find($"Canvas/Tools/{tool}/toggleIcon").GetComponent<Image>().sprite.name;
        // The on sprite moves to the chosen tool and the select tool shows its off sprite.
        Assert.Equal(("DeleteToolOn", "SelectToolOff"), (Icon("DeleteTool"), Icon("SelectTool")));

        const string mute = T + "/container_B/TabBRow(Clone)/muteToggle";
        Run(s, "click Canvas/Tools/TableTool", $"click {T}/Tabs/tab_B");
        // An unmuted row's mute toggle text is grey; turning it on makes both text and icon black.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), Colour(s, $"{mute}/text"));
        Run(s, $"click {mute}");
        Assert.Equal((Color.black, Color.black), (Colour(s, $"{mute}/text"), Colour(s, $"{mute}/icon")));
    }
}
