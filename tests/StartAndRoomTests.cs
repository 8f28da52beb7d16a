/*
 * Checks the start screen's two answers and the room window, which builds four walls and an
 * optional roof around a centred player. The fields that hold lengths show feet when feet are
 * chosen but store meters, and out of range entries are pulled back to the nearest bound. Some
 * tests read the room size back by opening the window again through the settings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start screen and the room window; unit and clamped fields.
public class StartAndRoomTests : SceneTests
{
    const string R = "Canvas/RoomPanel";

    [Fact]
    public void StartScreenShowsThenYesOpensTheRoomWindowAndNoClosesIt()
    {
        var s = new Session();
        // A new session starts on the start screen, before any tool or room exists.
        Assert.True(U.Shown(s, "Canvas/StartScreen"));
        U.Run(s, "click Canvas/StartScreen/noButton");
        Assert.False(U.Shown(s, "Canvas/StartScreen"));
        Assert.False(U.Shown(s, R));
        Assert.Equal(PlayerMode.PLAY_MODE, s.Scene.Player.GetPlayerMode());
        Assert.Equal(PlayerTool.PT_SELECT, s.Scene.Player.GetPlayerTool());

        s = new Session();
        // A fresh session is needed because the first one has already dismissed the start screen.
        U.Run(s, "click Canvas/StartScreen/yesButton");
        Assert.False(U.Shown(s, "Canvas/StartScreen"));
        Assert.True(U.Shown(s, R));
    }

    [Fact]
    public void RoomWindowBuildsWallsAndRoofCentresThePlayerAndOkKeepsTheSize()
    {
        var s = new Session();
        U.Run(s, "click Canvas/StartScreen/yesButton", $"type {R}/roomWField 12", $"type {R}/roomDField 6",
            $"type {R}/ceilingHeight 2.5", $"click {R}/Roof/roofOnToggle", $"click {R}/okButton");

        // Each wall's ends are sorted into text, so the check does not depend on pool order or on
        // which end comes first.
        Assert.Equal(new[] { "(0.0, 0.0)-(0.0, 6.0)", "(0.0, 0.0)-(12.0, 0.0)", "(0.0, 6.0)-(12.0, 6.0)", "(12.0, 0.0)-(12.0, 6.0)" },
            U.Walls(s).Select(U.Ends).OrderBy(e => e, System.StringComparer.Ordinal));
        // A wall's y scale is its height and its centre sits at half that, so 2.5 gives 1.25.
        Assert.All(U.Walls(s), w => Assert.Equal((2.5f, 1.25f), (w.transform.localScale.y, w.transform.position.y)));
        Roof roof = s.Scene.Surfaces.roof;
        Assert.True(roof.gameObject.activeSelf);
        // The roof sits at the ceiling height over the room's centre, (12/2, 2.5, 6/2).
        U.Near(new Vector3(6f, 2.5f, 3f), roof.transform.position);
        U.Near(new Vector3(6f, 0f, 3f), s.Scene.Prefs.PlayerPosition);
        Assert.False(U.Shown(s, R));

        // Opening the room window again from the settings passes through a reset warning that must
        // be confirmed.
        U.Run(s, "click Canvas/TopBar/settingsButton", "click Canvas/SettingPanel/roomWizardButton",
            "click Canvas/ResetRoomWarning/confirmResetRoomButton");
        Assert.Equal("12.0", U.Text(s, $"{R}/roomWField"));
        Assert.Equal("6.0", U.Text(s, $"{R}/roomDField"));
    }

    // With the roof off, the room's walls keep their names and stand on the floor.
    [Fact]
    public void RoomWallsWithTheRoofOffAreNamedAndStandOnTheFloor()
    {
        var s = new Session();
        U.Run(s, "click Canvas/StartScreen/yesButton", $"click {R}/okButton");

        Assert.Equal(new[] { "Back Wall", "Front Wall", "Left Wall", "Right Wall" },
            U.Walls(s).Select(w => w.GetSurfaceName()).OrderBy(n => n));
        // The wall's bottom is its centre height minus half its height, which must be 0 to two
        // places.
        Assert.All(U.Walls(s), w => Assert.Equal(0f, w.transform.position.y - w.transform.localScale.y / 2, 2));
    }

    [Fact]
    public void UnitFieldsTakeFeetAndStoreMetersAndClampedFieldsPullBack()
    {
        var s = new Session();
        U.Run(s, "click Canvas/StartScreen/yesButton", $"click {R}/Units/feetToggle");
        Assert.Equal(Units.FEET, s.Scene.Prefs.DistanceUnits);
        // The default 10 m width is 10 / 0.3048 ≈ 32.8 ft.
        Assert.Equal("32.8", U.Text(s, $"{R}/roomWField"));   // 10 m shown in feet

        // 50 ft is 15.24 m, and 1000 ft is 304.8 m, above the 100 m maximum.
        U.Run(s, $"type {R}/roomWField 50", $"type {R}/roomDField 1000");
        Assert.Equal("50.0", U.Text(s, $"{R}/roomWField"));
        // 100 m shows as 100 / 0.3048 ≈ 328.1 ft.
        Assert.Equal("328.1", U.Text(s, $"{R}/roomDField"));  // pulled back to 100 m
        U.Near(new Vector3(7.62f, 0f, 50f), s.Scene.Prefs.PlayerPosition);   // centre of 15.24 m x 100 m
        // The far wall runs at z = 100 and 15.24 m rounds to 15.2.
        Assert.Contains("(0.0, 100.0)-(15.2, 100.0)", U.Walls(s).Select(U.Ends));

        // 0.5 ft is 0.15 m, so the width is raised to 1 m, shown as 3.3 ft, and the player moves
        // to x = 0.5, the new centre.
        U.Run(s, $"type {R}/roomWField 0.5");   // under the 1 m minimum
        Assert.Equal("3.3", U.Text(s, $"{R}/roomWField"));
        U.Near(new Vector3(0.5f, 0f, 50f), s.Scene.Prefs.PlayerPosition);
    }
}
