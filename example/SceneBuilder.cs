/*
 * The engine's part: builds the scene that the scripts expect, as a Unity scene file would hold it
 * (objects, components, Inspector values, references, prefabs and the Inspector-wired UI events).
 * A null serialized field of a widget type is filled by a child object named after the field, so
 * the tree follows the scripts' own fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// What the session needs to find again after the scene is built.
/// </summary>
public class Scene
{
    /// <summary>
    /// Tools lists the tool toggles in the order Build creates them, so index 0 is SelectTool, the
    /// one switched on and handed to the player as selectButton. Windows holds every object made by
    /// Window. Build switches each of these off at its end, and Session prints a window only while
    /// it is active.
    /// </summary>
    public GameObject Canvas;
    public UIManager UI;
    public StarterAssetsInputs Player;
    public PlayerInput PlayerInput;
    public GameObject Camera;
    public NewGraph Graph;
    public SourcePool Sources;
    public SurfacePool Surfaces;
    public PlayerPreferences Prefs;
    public List<Toggle> Tools = new List<Toggle>();
    public List<GameObject> Windows = new List<GameObject>();
}

public static class SceneBuilder
{
    /// <summary>
    /// Layer given to the floor; PlayerMovement's whatIsGround mask is made from it as 1 &lt;&lt; 6
    /// = 64, so that mask matches the floor's layer and no other.
    /// </summary>
    const int GroundLayer = 6;
    /// <summary>
    /// Layer put on both ghost objects; the name follows Unity's built-in layer of that index.
    /// </summary>
    const int IgnoreRaycastLayer = 2;

    static readonly Color Purple = new Color(0.45f, 0.2f, 0.8f, 1f);
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f);
    static readonly Color Orange = new Color(1f, 0.55f, 0f, 1f);
    /// <summary>
    /// Material cache keyed by name and shared by every Mat call, so two requests for the same name
    /// get the same Material object. For example, a speaker's renderer material and its defaultMat
    /// are one instance.
    /// </summary>
    static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public static Scene Build()
    {
        // The cache is static, so it is emptied here; without this, a second Session would hand
        // out Material objects left over from the previous scene.
        materials.Clear();
        var s = new Scene();

        // Managers first, so they wake before everything that reads them.
        var managers = new GameObject("Managers");
        var defaults = managers.AddComponent<DefaultSettings>();
        defaults.defaultPlayerMode = PlayerMode.PLAY_MODE;
        defaults.defaultPlayerTool = PlayerTool.PT_SELECT;
        defaults.defaultRoomWidthMeters = 10f;
        defaults.defaultRoomDepthMeters = 8f;
        defaults.defaultRoofHeightMeters = 3f;
        defaults.graphYLabelWidth = 50f;
        var save = managers.AddComponent<SaveData>();
        save.ShowSpeakerSelectWhenBuilding = true;
        save.distanceUnits = Units.METERS;
        save.minSPLToPlot = 60f;
        save.maxSPLToPlot = 120f;
        save.minFreq = 20f;
        save.maxFreq = 200f;
        save.numFreqs = 10;
        save.midiLowNote = 24;
        save.midiHighNote = 48;
        save.plotHeight = 0.3f;
        save.numPlotYLabels = 6;
        // Set writes fields by name through reflection, whether they are public, private or an
        // auto-property's backing field. The player field of prefs is filled only at the end of
        // Build, once the player exists.
        var prefs = s.Prefs = managers.AddComponent<PlayerPreferences>();
        Set(prefs, ("saveData", save));
        prefs.InputPrecision = "F1";
        prefs.VolumeFloatDisplay = "F2";
        var helpers = managers.AddComponent<PlayerPreferenceHelpers>();
        var parts = managers.AddComponent<SpeakerPartSelector>();
        // Must be loaded before any Speaker call, because the ghost sub and the speaker prefab
        // both take model 0 from this list; an empty list would throw there.
        parts.speakerModelsList = LoadSpeakerModels();
        var sources = s.Sources = managers.AddComponent<SourcePool>();
        var surfaces = s.Surfaces = managers.AddComponent<SurfacePool>();
        var audio = managers.AddComponent<AudioCalculations>();
        managers.AddComponent<MeasuredResponseLoader>();

        // World: floor, roof, ghost items and the prefabs.
        var floorGo = new GameObject("Floor");
        // The floor goes on GroundLayer so that it falls inside the movement's ground mask set
        // further down.
        floorGo.layer = GroundLayer;
        floorGo.transform.localScale = new Vector3(200f, 1f, 200f);
        // The scale is 200 × 1 × 200 and the centre is -0.5, so the box spans y from -1 to 0 and
        // its top face lies at y = 0, where the player is placed.
        floorGo.AddComponent<BoxCollider>().center = new Vector3(0f, -0.5f, 0f);
        var floor = floorGo.AddComponent<SurfaceFloor>();

        var roofGo = new GameObject("Roof");
        // Position y 3, scale y 0.1 and centre 0.5 give a box from 3.0 to 3.1 (3 + 0.5·0.1 ±
        // 0.05), so the underside sits at the default roof height. In x and z the box spans 0–10
        // and 0–8, the default room.
        roofGo.transform.position = new Vector3(5f, 3f, 4f);
        roofGo.transform.localScale = new Vector3(10f, 0.1f, 8f);
        roofGo.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        roofGo.AddComponent<MeshRenderer>().material = Mat("Roof");
        var roof = roofGo.AddComponent<Roof>();
        // Starts inactive, which Session prints as "roof: off"; this matches roofOffToggle being
        // the toggle switched on in the roof radio pairs below.
        roofGo.SetActive(false);

        var ghosts = new GameObject("GhostItems").AddComponent<GhostItems>();
        // The ghost sub uses the first model in the list, like the speaker prefab below.
        ghosts.ghostSub = Speaker("GhostSub", parts.speakerModelsList[0]);
        ghosts.ghostSub.transform.SetParent(ghosts.transform);
        ghosts.ghostWall = MakeWall("GhostWall");
        ghosts.ghostWall.transform.SetParent(ghosts.transform);
        // Both ghosts are moved off the default layer and start hidden.
        foreach (Component ghost in new Component[] { ghosts.ghostSub, ghosts.ghostWall })
        {
            ghost.gameObject.layer = IgnoreRaycastLayer;
            ghost.gameObject.SetActive(false);
        }

        var speakerPrefab = Speaker("Speaker", parts.speakerModelsList[0]);
        // Turned into an asset, as a prefab would be, and later given to SourcePool as
        // objectToPool; the wall, the graph bar and the three table rows get the same treatment.
        EngineHost.MakeAsset(speakerPrefab.gameObject);
        var wallPrefab = MakeWall("Wall");
        EngineHost.MakeAsset(wallPrefab.gameObject);

        // UI canvas.
        var canvas = s.Canvas = UI("Canvas", null);
        // Session reads referenceResolution.y as the chart's full height in pixels; for example, a
        // plot height of 0.3 gives 0.3 × 1080 = 324.
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        var ui = s.UI = canvas.AddComponent<UIManager>();

        var hud = UI("HUD", canvas.transform);
        var reticle = Widget<Image>(hud.transform, "Reticle");
        var speedText = Widget<TextMeshProUGUI>(hud.transform, "SpeedText");
        var mobileControls = UI("MobileControls", hud.transform);

        // Graph with its label and dash templates.
        var graphGo = UI("Graph", canvas.transform);
        var graph = s.Graph = graphGo.AddComponent<NewGraph>();
        var labels = UI("Labels", graphGo.transform);
        var labelTemplate = Widget<TextMeshProUGUI>(labels.transform, "YLabel");
        // The label template carries an SPLLabel that points back at its own text, and then it is
        // hidden. Session lists only the active children of Labels, so the hidden templates never
        // show up in its output.
        Set(labelTemplate.gameObject.AddComponent<SPLLabel>(), ("labelText", labelTemplate));
        labelTemplate.gameObject.SetActive(false);
        var dashTemplate = Widget<Image>(labels.transform, "YDash");
        dashTemplate.gameObject.SetActive(false);
        // Created with no parent so it is not placed under the canvas; it serves only as the
        // template for graph.barPrefab.
        var barPrefab = UI("GraphBar", null).AddComponent<GraphBar>();
        barPrefab.Bar = Widget<Image>(barPrefab.transform, "Bar");
        // Width 40 and height 0. Session treats a bar's height as its SPL, and a height of 0
        // prints as below the lowest label.
        barPrefab.Bar.rectTransform.sizeDelta = new Vector2(40f, 0f);
        barPrefab.Label = Widget<TextMeshProUGUI>(barPrefab.transform, "Label");
        EngineHost.MakeAsset(barPrefab.gameObject);
        graph.barPrefab = barPrefab;
        // The labels and the dashes share the Labels object as their parent.
        Set(graph, ("uiCanvas", canvas), ("canvasForLabel", labels.transform), ("canvasForDash", labels.transform),
            ("labelTemplateY", labelTemplate.transform), ("dashTemplateY", dashTemplate.transform));
        Set(audio, ("graph", graph));

        // Left tool toggles, one of them on.
        var tools = UI("Tools", canvas.transform);
        var toolGroup = tools.AddComponent<ToggleGroup>();
        // Builds one tool toggle in the shared group and appends it to s.Tools. Tuple arguments
        // are evaluated left to right, so the Set below adds SelectTool first. The sprites are
        // looked up as name+"On" and name+"Off", and the hover label shows the tool's name and
        // starts hidden.
        UIToggleButton Tool(string name)
        {
            var toggle = Widget<Toggle>(tools.transform, name);
            toggle.group = toolGroup;
            s.Tools.Add(toggle);
            var button = toggle.gameObject.AddComponent<UIToggleButton>();
            Set(button, ("toggle", toggle), ("selectedSprite", Asset<Sprite>(name + "On")), ("deSelectedSprite", Asset<Sprite>(name + "Off")));
            // Fill runs after Set, so it skips the toggle and the two sprites just assigned and
            // creates only the UIToggleButton fields still null.
            Fill(button);
            var tip = toggle.gameObject.AddComponent<TooltipHover>();
            tip.hover_Text = Widget<TextMeshProUGUI>(toggle.transform, "HoverLabel").gameObject;
            tip.hover_Text.GetComponent<TMP_Text>().text = name;
            tip.hover_Text.SetActive(false);
            tip.hoverEnter_Color = Color.white;
            tip.hoverExit_Color = Grey;
            return button;
        }
        Set(ui, ("selectToolUIToggle", Tool("SelectTool")), ("moveToolUIToggle", Tool("MoveTool")),
            ("buildSubToolUIToggle", Tool("BuildSubTool")), ("buildWallToolUIToggle", Tool("BuildWallTool")),
            ("deleteToolUIToggle", Tool("DeleteTool")), ("muteToolUIToggle", Tool("MuteTool")),
            ("tableModeUIToggle", Tool("TableTool")));
        // Done only after every tool has joined the group. The first tool, SelectTool, matches
        // defaultPlayerTool PT_SELECT and is the same toggle the player gets as selectButton.
        s.Tools[0].isOn = true;

        // Top buttons.
        var top = UI("TopBar", canvas.transform);
        // Each top button gets a hover-type ToggleButton look; Fill then creates that look's
        // remaining null fields.
        Button TopButton(string name)
        {
            var button = Widget<Button>(top.transform, name);
            var look = button.gameObject.AddComponent<ToggleButton>();
            look.currentToggle = ToggleType.HOVER;
            look.pressedColor = Grey;
            look.blackColor = Color.black;
            Fill(look);
            return button;
        }
        ui.settingBtns = TopButton("settingsButton");
        // UIManager takes arrays for these buttons; each array here holds the single button built
        // on that line.
        ui.closeBtns = new[] { TopButton("closeButton") };
        ui.resetBtns = new[] { TopButton("resetButton") };
        ui.quitBtns = new[] { TopButton("quitButton") };
        ui.deleteAllBtns = new[] { TopButton("deleteAllButton") };

        // Windows, inactive until opened.
        var start = Window<UIWindow_StartScreen>(s, "StartScreen");
        var title = Widget<TextMeshProUGUI>(start.transform, "Title");
        title.text = "PLAN YOUR SUBWOOFERS";
        var gradient = title.gameObject.AddComponent<UITextGradient>();
        gradient.m_color1 = Orange;
        gradient.m_color2 = Purple;
        // SetDirty is pointed at the title graphic that also carries the gradient.
        title.gameObject.AddComponent<SetDirty>().m_graphic = title;
        Widget<TextMeshProUGUI>(start.transform, "Question").text = "Set up a room now?";
        Fill(start);

        var room = Window<UIWindow_RoomPanel>(s, "RoomPanel");
        // In each pair the first toggle starts on, so meters and roof off begin selected.
        Pair(room, room.transform, "Units", "meterToggle", "feetToggle", true);
        Pair(room, room.transform, "Roof", "roofOffToggle", "roofOnToggle", true);
        // Fill must come before Conf, because Conf reads roomWField and the other fields that Fill
        // creates; on a still-null field, Conf would fail when it tries to set it.
        Fill(room);
        // Steps of 0.5 with a large step of 5, clamped to 1–100 because min ≠ max, marked as a
        // unit field and shown with one decimal.
        Conf(room, "roomWField", 0.5f, "F1", 1f, 100f, true, 5f);
        Conf(room, "roomDField", 0.5f, "F1", 1f, 100f, true, 5f);
        Conf(room, "ceilingHeight", 0.1f, "F1", 2f, 20f, true, 1f);

        var settings = BuildSettingPanel(s, prefs, helpers);

        var table = Window<SpeakerTabUI>(s, "SpeakerTable");
        // The three tab toggles share their own group, separate from the tool group.
        var tabs = UI("Tabs", table.transform).AddComponent<ToggleGroup>();
        foreach (string tab in new[] { "tab_A", "tab_B", "tab_C" })
        {
            var toggle = Widget<Toggle>(tabs.transform, tab);
            toggle.gameObject.AddComponent<Image>();
            toggle.group = tabs;
            // The field is chosen by the tab's string, so tab_A, tab_B and tab_C must match
            // SpeakerTabUI's field names exactly.
            Set(table, (tab, toggle));
        }
        table.tab_A.isOn = true;
        Set(table, ("sourcePool", sources), ("surfacePool", surfaces));
        table.tabAColor = Purple;
        table.tabBColor = Grey;
        table.tabALableColor = Color.white;
        table.tabBLableColor = Color.black;
        // Fill creates the remaining null fields, among them the tab labels named on the next
        // lines and container_A/B/C, which the pools use as row parents further down.
        Fill(table);
        table.tabA_Lable.text = "SPEAKERS";
        table.tabB_Lable.text = "SETTINGS";
        table.tabC_Lable.text = "WALLS";

        var speakerPanel = Window<SpeakerPanel>(s, "SpeakerPanel");
        speakerPanel.float_precision = "F2";
        Fill(speakerPanel);
        foreach (string axis in new[] { "xPosPField", "yPosPField", "zPosPField" })
        {
            Conf(speakerPanel, axis, 0.1f, "F2", -100f, 100f, true, 1f);
        }
        // Delay runs 0–1000 in steps of 0.1; volume runs 0–4 in steps of 0.05 with a large step of
        // 0.25. Neither is marked as a unit field.
        Conf(speakerPanel, "delayPField", 0.1f, "F2", 0f, 1000f, false, 1f);
        Conf(speakerPanel, "volumePField", 0.05f, "F2", 0f, 4f, false, 0.25f);
        // The mute toggle is read back by name because Fill created it just above.
        MuteLook(Get<Toggle>(speakerPanel, "muteToggle"));

        var wallPanel = Window<WallPanel>(s, "WallPanel");
        wallPanel.float_precision = "F2";
        Fill(wallPanel);
        foreach (string end in new[] { "startXPField", "startYPField", "endXPField", "endYPField" })
        {
            // No large step is given, so incDecAmtLarge keeps whatever value the field already
            // had.
            Conf(wallPanel, end, 0.1f, "F2", -100f, 100f, true);
        }
        Conf(wallPanel, "wallHPField", 0.1f, "F2", 0.5f, 20f, true);

        var confirm = Window<DeleteConfirmPanel>(s, "ConfirmDelete");
        var deleteAll = Window<DeleteConfirmPanel_UIWindow>(s, "DeleteAll");
        var reset = Window<ResetModalWindow_UIWindow>(s, "Reset");
        var quit = Window<QuitPanel_UIWindow>(s, "Quit");
        var about = Window<AboutPanel>(s, "About");
        Widget<TextMeshProUGUI>(about.transform, "Text").text = "Plans subwoofers in a room and shows the SPL at the listener.";
        var dev = Window<DevPanelUIW>(s, "Dev");
        var resetRoom = Window<ResetRoomWarning_UIWindow>(s, "ResetRoomWarning");
        var toBuild = Window<SpeakerToBuild_UIWindow>(s, "SpeakerToBuild");
        // These windows have nothing set by hand; Fill alone creates their widgets.
        foreach (Component window in new Component[] { confirm, deleteAll, reset, quit, about, dev, resetRoom, toBuild })
        {
            Fill(window);
        }

        var graphSettings = Window<GraphSettingsUIW>(s, "GraphSettings");
        // Each MIDI field is made by hand inside its own Row object, so Fill skips it afterwards
        // as already set. Its range is 0–127 in whole steps of 1, with a large step of 12.
        foreach (string row in new[] { "MinMIDINoteField", "MaxMIDINoteField" })
        {
            Set(graphSettings, (row, Widget<IncDecFieldWideComplex>(UI(row + "Row", graphSettings.transform).transform, row)));
            Conf(graphSettings, row, 1f, "F0", 0f, 127f, false, 12f);
        }
        foreach (string row in new[] { "MinFreqField", "MaxFreqField", "NumFreqsField" })
        {
            // Built the same way, inside their own Row objects; these fields get their Conf values
            // after Fill.
            Set(graphSettings, (row, Widget<IncDecFieldSimple>(UI(row + "Row", graphSettings.transform).transform, row)));
        }
        Fill(graphSettings);
        // No unit flag is given, but min ≠ max, so the plot height is still clamped to 0.05–1.
        Conf(graphSettings, "plotHField", 0.05f, "F2", 0.05f, 1f);
        Conf(graphSettings, "numYLabelsField", 1f, "F0", 1f, 20f);
        Conf(graphSettings, "MaxSPLField", 5f, "F0", 0f, 200f);
        Conf(graphSettings, "MinSPLField", 5f, "F0", 0f, 200f);
        Conf(graphSettings, "MinFreqField", 10f, "F0", 1f, 20000f);
        Conf(graphSettings, "MaxFreqField", 10f, "F0", 1f, 20000f);
        // Between 2 and 100 frequencies, in whole numbers.
        Conf(graphSettings, "NumFreqsField", 1f, "F0", 2f, 100f);

        var movePlayer = Window<MovePlayer_UIWindow>(s, "MovePlayer");
        Fill(movePlayer);
        foreach (string axis in new[] { "xPosPField", "yPosPField", "zPosPField" })
        {
            // Same ranges as the speaker panel's position fields but in coarser steps: 0.5 with a
            // large step of 5, one decimal.
            Conf(movePlayer, axis, 0.5f, "F1", -100f, 100f, true, 5f);
        }

        // Table rows (prefabs), parented by the pools into the table's containers.
        var rowA = UI("TabARow", null).AddComponent<SpeakerTableTabAItem>();
        rowA.float_precision = "F2";
        Fill(rowA);
        foreach (string axis in new[] { "speakerXPos", "speakerYPos", "speakerZPos" })
        {
            Conf(rowA, axis, 0.1f, "F2", -100f, 100f, true);
        }
        var rowB = UI("TabBRow", null).AddComponent<SpeakerTableTabBItem>();
        rowB.float_precision = "F2";
        Fill(rowB);
        Conf(rowB, "delayField", 0.1f, "F2", 0f, 1000f);
        Conf(rowB, "volumeField", 0.05f, "F2", 0f, 4f);
        MuteLook(Get<Toggle>(rowB, "muteToggle"));
        var rowC = UI("TabCRow", null).AddComponent<SpeakerTableTabCItem>();
        rowC.float_precision = "F2";
        Fill(rowC);
        foreach (string end in new[] { "startXPField", "startYPField", "endXPField", "endYPField" })
        {
            Conf(rowC, end, 0.1f, "F2", -100f, 100f, true);
        }
        Conf(rowC, "wallHPField", 0.1f, "F2", 0.5f, 20f, true);
        // All three rows become assets once their fields are filled and configured.
        foreach (Component row in new Component[] { rowA, rowB, rowC })
        {
            EngineHost.MakeAsset(row.gameObject);
        }

        var barPanels = new[] { UI("speakerbarpanel", canvas.transform), UI("wallbarpanel", canvas.transform) };
        // Every name in this list must match a UIManager field; Field throws an ArgumentException
        // naming the field when one does not exist.
        Set(ui, ("devPanel", dev.gameObject), ("roomPanel", room.gameObject), ("speakerTable", table.gameObject),
            ("speakerbarpanel", barPanels[0]), ("wallbarpanel", barPanels[1]), ("wallPanel", wallPanel),
            ("settingPanel", settings.gameObject), ("deletePanel", deleteAll.gameObject), ("resetPanel", reset.gameObject),
            ("quitPanel", quit.gameObject), ("aboutPanel", about), ("speakerPanel", speakerPanel),
            ("confirmDeleteWindow", confirm), ("speakerToBuild_UIW", toBuild), ("graphSettingsUIW", graphSettings),
            ("movePlayer_UIW", movePlayer), ("resetRoomModalWarning_UIW", resetRoom),
            ("sourcePool", sources), ("surfacePool", surfaces), ("speakerTabUI", table));

        // Pools.
        sources.objectToPool = speakerPrefab;
        sources.tabAItem = rowA;
        sources.tabBItem = rowB;
        sources.amountToPool = 8;
        sources.ghostSub = ghosts.ghostSub;
        // The tab parents are the containers that Fill created on the table.
        Set(sources, ("tabAParent", table.container_A.transform), ("tabBParent", table.container_B.transform));
        surfaces.objectToPool = wallPrefab;
        surfaces.amountToPool = 12;
        surfaces.roof = roof;
        surfaces.floor = floor;
        surfaces.tabCItem = rowC;
        Set(surfaces, ("tabCParent", table.container_C.transform));

        // Player with its input, body and camera.
        var playerGo = new GameObject("Player");
        // The player is placed at x 5, z 5, inside the 10 × 8 default room, standing on the floor
        // at y 0.
        playerGo.transform.position = new Vector3(5f, 0f, 5f);
        var body = playerGo.AddComponent<BoxCollider>();
        // The box is 0.8 × 2 × 0.8 with its centre at y 1, so it spans from the player's origin up
        // to 2.
        body.size = new Vector3(0.8f, 2f, 0.8f);
        body.center = new Vector3(0f, 1f, 0f);
        playerGo.AddComponent<Rigidbody>();
        var orientation = new GameObject("Orientation").transform;
        orientation.SetParent(playerGo.transform, false);
        var head = new GameObject("Head").transform;
        head.SetParent(playerGo.transform, false);
        // The head is set after SetParent(..., false), so 1.7 is a local height; with the player
        // at (5, 0, 5) the head's world position is (5, 1.7, 5).
        head.localPosition = new Vector3(0f, 1.7f, 0f);
        var input = s.PlayerInput = playerGo.AddComponent<PlayerInput>();
        // Session's key command fires actions by these names, and it reports an error for a name
        // missing from the current map; UIMap holds only Escape and ReleaseMouse.
        input.AddActionMap("Player", "Move", "Look", "Jump", "Sprint", "Fire", "PlaceSub", "PlaceWall", "Delete", "Escape", "ReleaseMouse");
        input.AddActionMap("UIMap", "Escape", "ReleaseMouse");
        var player = s.Player = playerGo.AddComponent<StarterAssetsInputs>();
        var movement = playerGo.AddComponent<PlayerMovement>();
        movement.moveSpeed = 5f;
        movement.groundDrag = 5f;
        movement.jumpForce = 5f;
        movement.jumpCooldown = 0.25f;
        movement.airMultiplier = 0.4f;
        movement.playerHeight = 0.2f;
        // Bit 6 set, which matches the floor's layer.
        movement.whatIsGround = 1 << GroundLayer;
        movement.orientation = orientation;
        movement.text_speed = speedText;

        var holder = new GameObject("CameraHolder").AddComponent<MoveCamera>();
        holder.cameraPosition = head;
        // The head's world position is copied once at build time, giving (5, 1.7, 5).
        holder.transform.position = head.position;
        var cam = s.Camera = new GameObject("Camera");
        // With false, the camera keeps a zero local offset and so sits exactly at the holder.
        cam.transform.SetParent(holder.transform, false);
        var look = cam.AddComponent<RotateCamera>();
        look.sensX = 50f;
        look.sensY = 50f;
        look.orientation = orientation;

        // Every name here must be a StarterAssetsInputs field. selectButton is s.Tools[0], the
        // SelectTool toggle.
        Set(player, ("playerPreferences", prefs), ("sourcePool", sources), ("surfacePool", surfaces),
            ("playerCam", cam), ("audioCalcs", audio), ("ghostItems", ghosts), ("uiMan", ui),
            ("startScreen", start.gameObject), ("selectButton", s.Tools[0]));
        player.reticle = reticle;
        player.toDeleteMaterial = Mat("ToDelete");
        player.mobileControls = mobileControls;
        player.playerInput = input;
        // prefs and player refer to each other, so this link can be set only after the player
        // exists.
        Set(prefs, ("player", player));

        // Windows are switched off only after all wiring, because Fill, Conf and Set reach into
        // them while they are still active; Session shows a window only while it is active in the
        // hierarchy.
        foreach (GameObject window in s.Windows)
        {
            window.SetActive(false);
        }
        return s;
    }

    static SettingPanel BuildSettingPanel(Scene s, PlayerPreferences prefs, PlayerPreferenceHelpers helpers)
    {
        var panel = Window<SettingPanel>(s, "SettingPanel");
        // Items holds the Preferences section first and then Ceiling.
        panel.Items = new[] { Section(panel, "Preferences", "preference"), Section(panel, "Ceiling", "ceiling") };
        panel.unitsPanel = UI("unitsPanel", panel.transform);
        Pair(panel, panel.unitsPanel.transform, "Units", "meterToggle", "feetToggle", true);
        panel.preferenceRotateSub = UI("preferenceRotateSub", panel.transform);
        var rotateSub = Widget<Toggle>(panel.preferenceRotateSub.transform, "rotateSubToggle");
        // The listener writes through PlayerPreferences.sharedInstance when the event fires,
        // rather than through the prefs argument.
        rotateSub.onValueChanged.AddListener(on => PlayerPreferences.sharedInstance.RotateSubOnPlacement = on);
        panel.preferenceFullScreen = UI("preferenceFullScreen", panel.transform);
        Widget<Toggle>(panel.preferenceFullScreen.transform, "fullscreenToggle").onValueChanged.AddListener(helpers.SetFullscreen);
        panel.ceilingOnOff = UI("ceilingOnOff", panel.transform);
        Pair(panel, panel.ceilingOnOff.transform, "Roof", "roofOffToggle", "roofOnToggle", true);
        panel.ceilingHeight = UI("ceilingHeight", panel.transform);
        // The field is made by hand so that it sits inside ceilingHeight; Fill would otherwise put
        // it directly under the panel.
        Set(panel, ("roofHIF", Widget<IncDecFieldSimple>(panel.ceilingHeight.transform, "roofHIF")));
        Conf(panel, "roofHIF", 0.1f, "F1", 2f, 20f, true);
        panel.selectedColor = Purple;
        panel.deSelecetColor = Grey;
        // Fill runs last, so the objects set above are kept and only the still-null fields are
        // created.
        Fill(panel);
        return panel;
    }

    // A foldable section: its arrow button (with the arrow image), its title, and the line shown
    // while it is folded (child 2).
    static GameObject Section(SettingPanel panel, string title, string prefix)
    {
        // The order of the three Widget calls fixes the child indices (arrow 0, title 1, folded
        // 2), so reordering them changes which child is the folded line.
        var item = UI(title, panel.transform);
        var arrow = Widget<Button>(item.transform, prefix + "ArrowBtn");
        // Two panel fields are named from the prefix; for example, prefix "preference" sets
        // preferenceArrowImage and preferenceArrowBtn, an array holding this one button.
        Set(panel, (prefix + "ArrowImage", arrow.gameObject.AddComponent<Image>()), (prefix + "ArrowBtn", new[] { arrow }));
        Widget<TextMeshProUGUI>(item.transform, "Title").text = title.ToUpper();
        Widget<TextMeshProUGUI>(item.transform, "Folded").text = "...";
        return item;
    }

    // Two toggles of a radio pair in their own group, the first one on.
    static void Pair(Component owner, Transform parent, string groupName, string first, string second, bool textColors)
    {
        // The group object is named groupName and created under parent, so each pair gets a group
        // of its own.
        var group = UI(groupName, parent).AddComponent<ToggleGroup>();
        foreach (string name in new[] { first, second })
        {
            var toggle = Widget<Toggle>(group.transform, name);
            toggle.group = group;
            // Only the first name starts on.
            toggle.isOn = name == first;
            // The toggle is stored in the owner field named exactly like the toggle object.
            Set(owner, (name, toggle));
            if (textColors)
            {
                var colors = toggle.gameObject.AddComponent<ToggleTextColors>();
                var label = Widget<TextMeshProUGUI>(toggle.transform, "Label");
                // The word Toggle is removed and the rest upper-cased: meterToggle becomes METER
                // and roofOffToggle becomes ROOFOFF.
                label.text = name.Replace("Toggle", "").ToUpper();
                Set(colors, ("toggle", toggle), ("textField", label), ("selectedColor", Color.white), ("deselectedColor", Grey));
            }
        }
    }

    /// <summary>
    /// Adds the mute look to the toggle; Fill creates its text child, which is then read back by
    /// name and set to MUTE.
    /// </summary>
    static void MuteLook(Toggle toggle)
    {
        var look = toggle.gameObject.AddComponent<MuteToggleButton>();
        look.currentToggle = ToggleType.NONE;
        look.pressedColor = Grey;
        look.blackColor = Color.black;
        look.whiteColor = Color.white;
        Fill(look);
        Get<TextMeshProUGUI>(look, "text").text = "MUTE";
    }

    /// <summary>
    /// Builds a speaker from a model. The trigger box copies the mesh bounds set in
    /// LoadSpeakerModels; for example, a size of (0.5, 0.6, 0.5) gives a box of that size centred
    /// at y 0.3, standing on the object's origin.
    /// </summary>
    static PointSource Speaker(string name, SpeakerModelSO model)
    {
        var go = new GameObject(name);
        go.AddComponent<MeshFilter>().mesh = model.speakerMesh;
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.material = Mat("SpeakerDefault");
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = model.speakerMesh.bounds.size;
        box.center = model.speakerMesh.bounds.center;
        var source = go.AddComponent<PointSource>();
        // Mat returns cached instances, so defaultMat is the same object as the renderer's
        // material set above.
        Set(source, ("defaultMat", Mat("SpeakerDefault")), ("mutedMaterial", Mat("Muted")), ("unmutedMaterial", Mat("Unmuted")),
            ("toDeleteMaterial", Mat("ToDelete")), ("sourceRenderer", renderer), ("boxCollider", box));
        return source;
    }

    // A wall is a unit box scaled by its transform.
    static Wall MakeWall(string name)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(0f, 1.5f, 0f);
        go.transform.localScale = new Vector3(10f, 3f, 0.2f);
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>().material = Mat("Wall");
        return go.AddComponent<Wall>();
    }

    // The speaker models and presets ship as data in src/; this loads them as Unity loads assets.
    static List<SpeakerModelSO> LoadSpeakerModels()
    {
        // The file is read from a Data folder next to the running program; if it is missing,
        // File.ReadAllText throws and Build stops.
        string path = Path.Combine(AppContext.BaseDirectory, "Data", "SpeakerModels.json");
        // IncludeFields is needed because the data classes below use public fields rather than
        // properties. The enum converter lets enum values be written by name.
        var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        var data = JsonSerializer.Deserialize<ModelFile>(File.ReadAllText(path), options);
        var list = new List<SpeakerModelSO>();
        foreach (ModelData m in data.models)
        {
            var model = ScriptableObject.CreateInstance<SpeakerModelSO>();
            // The object name and modelName are given the same text.
            model.name = model.modelName = m.modelName;
            model.modelEnumType = m.modelEnumType;
            model.lpCutoff = m.lpCutoff;
            model.filterTypeLP = m.filterTypeLP;
            model.filterOrderLP = m.filterOrderLP;
            model.hpCutoff = m.hpCutoff;
            model.filterTypeHP = m.filterTypeHP;
            model.filterOrderHP = m.filterOrderHP;
            model.maxSPL = m.maxSPL;
            // The icon and the mesh are fresh, empty assets named after the model.
            model.icon = Asset<Sprite>(m.modelName + "Icon");
            model.speakerMesh = Asset<Mesh>(m.modelName + "Mesh");
            // size needs at least three entries; a shorter array throws here.
            var size = new Vector3(m.size[0], m.size[1], m.size[2]);
            // The bounds are centred at half the height, so the mesh's base lies at y 0 and its
            // top at y = size.y.
            model.speakerMesh.bounds = new Bounds(new Vector3(0f, size.y / 2f, 0f), size);
            model.presetList = new List<SpeakerPresetSO>();
            foreach (PresetData p in m.presets)
            {
                var preset = ScriptableObject.CreateInstance<SpeakerPresetSO>();
                preset.name = preset.presetName = p.presetName;
                // The preset's filter chain receives the deserialized stage list as it is.
                preset.presetTF = new FilterChain { stages = p.stages };
                model.presetList.Add(preset);
            }
            list.Add(model);
        }
        return list;
    }

    /// <summary>
    /// The shape the JSON must have: an object with a models array whose entries use these field
    /// names. Matching is case-sensitive by default in System.Text.Json.
    /// </summary>
    class ModelFile { public List<ModelData> models; }
    class ModelData
    {
        public string modelName;
        public SpeakerModel modelEnumType;
        public float lpCutoff, hpCutoff, maxSPL;
        public FilterType filterTypeLP, filterTypeHP;
        public int filterOrderLP, filterOrderHP;
        public float[] size;
        public List<PresetData> presets;
    }
    class PresetData { public string presetName; public List<FilterStage> stages; }

    /// <summary>
    /// Every UI object gets a RectTransform. SetParent(..., false) keeps the local values, and a
    /// null parent leaves the object at the root.
    /// </summary>
    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// Fill runs only when the added type is not from GameObject's assembly, so the program's own
    /// types get their null fields created while types from that assembly are left as they are.
    /// </summary>
    static T Widget<T>(Transform parent, string name) where T : Component
    {
        var widget = UI(name, parent).AddComponent<T>();
        if (widget.GetType().Assembly != typeof(GameObject).Assembly)
        {
            Fill(widget);
        }
        return widget;
    }

    /// <summary>
    /// Every window is parented to the canvas and recorded in s.Windows in creation order.
    /// </summary>
    static T Window<T>(Scene s, string name) where T : Component
    {
        var window = UI(name, s.Canvas.transform).AddComponent<T>();
        s.Windows.Add(window.gameObject);
        return window;
    }

    /// <summary>
    /// Passing true lets Activator use a non-public parameterless constructor. Each call makes a
    /// new object; only Mat caches.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object
    {
        var asset = (T)Activator.CreateInstance(typeof(T), true);
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Returns the cached Material for a name, creating and storing it on the first request.
    /// </summary>
    static Material Mat(string name)
    {
        if (!materials.TryGetValue(name, out Material material))
        {
            materials[name] = material = Asset<Material>(name);
        }
        return material;
    }

    // The serialized fields (public or [SerializeField]) of a script's own classes.
    static IEnumerable<FieldInfo> SerializedFields(object target)
    {
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                {
                    yield return f;
                }
            }
        }
    }

    // Fills each null widget field with a child named after the field.
    static void Fill(Component owner)
    {
        foreach (FieldInfo f in SerializedFields(owner))
        {
            // A set field is skipped, unless it is a UnityEngine.Object whose overloaded ==
            // reports it as null; that case counts as empty and is filled.
            if (f.GetValue(owner) != null && !(f.GetValue(owner) is UnityEngine.Object o && o == null))
            {
                continue;
            }
            // The branches are checked in order; a field type matching none of them is left
            // untouched, as are non-widget fields such as floats, strings and lists.
            Type t = f.FieldType;
            object value = null;
            if (t == typeof(GameObject))
            {
                value = UI(f.Name, owner.transform);
            }
            else if (t == typeof(Transform) || t == typeof(RectTransform))
            {
                value = UI(f.Name, owner.transform).transform;
            }
            else if (t == typeof(Sprite))
            {
                value = Asset<Sprite>(f.Name);
            }
            else if (t == typeof(TMP_Text) || t == typeof(Graphic))
            {
                value = Widget<TextMeshProUGUI>(owner.transform, f.Name);
            }
            else if (typeof(Selectable).IsAssignableFrom(t) || typeof(Graphic).IsAssignableFrom(t)
                || typeof(IncDecFieldSimple).IsAssignableFrom(t) || t == typeof(SpeakerSelectDropdown))
            {
                var go = UI(f.Name, owner.transform);
                value = go.AddComponent(t);
                if (t.Assembly != typeof(GameObject).Assembly)
                {
                    // Recurses into the new component; for example, a new IncDecFieldSimple gets
                    // its own null widget fields created the same way.
                    Fill((Component)value);
                }
            }
            if (value != null)
            {
                f.SetValue(owner, value);
            }
        }
    }

    // Sets an IncDec field's Inspector values: step, format, clamp range, unit field, large step.
    static void Conf(Component owner, string field, float step, string precision, float min = 0f, float max = 0f, bool unit = false, float large = 0f)
    {
        var f = Get<IncDecFieldSimple>(owner, field);
        Set(f, ("incDecAmtSmall", step), ("floatPrecision", precision), ("minVal", min), ("maxVal", max),
            ("clampVal", min != max), ("isUnitField", unit));
        if (large != 0f)
        {
            Set(f, ("incDecAmtLarge", large));
        }
    }

    /// <summary>
    /// A missing field throws from Field; a field holding some other type yields null through the
    /// as cast.
    /// </summary>
    public static T Get<T>(object target, string name) where T : class
    {
        return Field(target, name).GetValue(target) as T;
    }

    /// <summary>
    /// The values are written in the order given; a value of the wrong type makes SetValue throw.
    /// </summary>
    static void Set(object target, params (string name, object value)[] values)
    {
        foreach (var (name, value) in values)
        {
            Field(target, name).SetValue(target, value);
        }
    }

    /// <summary>
    /// Searches the runtime type and then each base type with DeclaredOnly, so private fields of
    /// base classes are found too. It also matches an auto-property by its backing-field name.
    /// </summary>
    static FieldInfo Field(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                ?? t.GetField("<" + name + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + name);
    }
}
