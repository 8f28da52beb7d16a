/*
 * Builds a rectangular room from four pooled wall surfaces and lets the menu resize it live.
 * Opening the menu clears every source and surface, places four walls rotated 0, 90, 180 and 270
 * degrees, and applies the default width and depth. UpdateWallsWidth and UpdateWallsDepth move
 * opposite wall pairs to plus and minus half the size, rescale the perpendicular pair, and resize
 * roof and floor to match. Cancelling restores the pools' default setup and returns the player to
 * play mode with the select tool.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using StarterAssets;

public class RoomWizardMenu : MenuBase
{
    [SerializeField] private StarterAssetsInputs player;
    [SerializeField] private SourcePool sourcePool;
    [SerializeField] private SurfacePool surfacePool;
    [SerializeField] private GameObject floorObject;
    
    [Header("Default Values")]
    [SerializeField] private float defaultRoomWidth;
    [SerializeField] private float defaultRoomDepth;
    [SerializeField] private float defaultRoomHeight;
    [SerializeField] private float defaultWallHeight;

    [Header("UI stuff")]
    [SerializeField] private Toggle roofOnToggle;
    [SerializeField] private Slider roofHeightSlider;
    [SerializeField] private TMP_InputField roofHeightInput;
    [SerializeField] private Slider roomWidthSlider;
    [SerializeField] private TMP_InputField roomWidthInput;
    [SerializeField] private Slider roomDepthSlider;
    [SerializeField] private TMP_InputField roomDepthInput;
    /// <summary>
    /// Hidden when the wizard opens and shown by the close button, which does not close the wizard
    /// itself.
    /// </summary>
    [SerializeField] public MenuBase confirmCancelMenu;

    /// <summary>
    /// Set only by StartWizard. The resize methods dereference these, so they must not run before
    /// the wizard has started.
    /// </summary>
    private Surface northWall;
    private Surface southWall;
    private Surface eastWall;
    private Surface westWall;

    /// <summary>
    /// Current room size. StartWizard seeds it from the defaults, and the sliders and fields drive
    /// it afterwards.
    /// </summary>
    private float roomWidth;
    private float roomDepth;
    private float roomHeight;

    public override void OnMenuOpen()
    {
        // Order matters: StartWizard builds the walls and sets the size fields, and UpdateMenu
        // then copies those into the controls.
        confirmCancelMenu.gameObject.SetActive(false);
        StartWizard();
        UpdateMenu();
    }

    public override void OnMenuClose()
    {
        base.gameObject.SetActive(false);
        // Every path through OnMenuClose hands the player back to play mode with the select tool.
        player.SetPlayerMode(PlayerMode.PLAY_MODE);
        player.SetPlayerTool(PlayerTool.PT_SELECT);
    }

    public void StartWizard() {
        // reset source pool and surface pool
        sourcePool.DeleteAll();
        surfacePool.DeleteAll();


        // set up all walls
        northWall = surfacePool.GetPooledObject();
        // Every wall starts at the origin, raised by half of defaultWallHeight, and only the
        // rotation differs. The width and depth updates then slide each wall out along its own
        // axis.
        northWall.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        northWall.gameObject.transform.position = new Vector3(0f, defaultWallHeight/2, 0f);
        northWall.gameObject.SetActive(true);

        eastWall = surfacePool.GetPooledObject();
        eastWall.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        eastWall.gameObject.transform.position = new Vector3(0f, defaultWallHeight/2, 0f);
        eastWall.gameObject.SetActive(true);

        southWall = surfacePool.GetPooledObject();
        southWall.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        southWall.gameObject.transform.position = new Vector3(0f, defaultWallHeight/2, 0f);
        southWall.gameObject.SetActive(true);

        westWall = surfacePool.GetPooledObject();
        westWall.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
        westWall.gameObject.transform.position = new Vector3(0f, defaultWallHeight/2, 0f);
        westWall.gameObject.SetActive(true);

        // set room width and depth
        roomWidth = defaultRoomWidth;
        roomDepth = defaultRoomDepth;
        // roomHeight is only shown here; the pool's roof height changes only when the user edits
        // it.
        roomHeight = defaultRoomHeight;
        // These two calls are independent. Width places the east and west walls and scales the
        // north and south walls; depth does the reverse, so together they lay out every wall.
        UpdateWallsWidth();
        UpdateWallsDepth();
    }

    private void UpdateMenu()
    {

        // update toggle
        roofOnToggle.isOn = surfacePool.IsRoofOn();
        UpdateRoofPanelsOnOff();

        // read state of roof and update those
        roofHeightSlider.value = roomHeight;
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomHeight, true);

        roomWidthSlider.value = roomWidth;
        roomWidthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomWidth, true);

        roomDepthSlider.value = roomDepth;
        roomDepthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomDepth, true);

    }

    public void OnCloseButtonPress()
    {
        confirmCancelMenu.gameObject.SetActive(true);
    }

    public void OnConfirmCancel() {
        sourcePool.DeleteAll();
        // DefaultSetup follows each DeleteAll, so the scene returns to the pools' starting layout
        // rather than staying empty.
        sourcePool.DefaultSetup();
        surfacePool.DeleteAll();
        surfacePool.DefaultSetup();
        OnMenuClose();
        // SetFloorWidth and SetFloorDepth stretched the floor, so its scale goes back to unit
        // size.
        floorObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    private void UpdateWallsWidth() {
        // scale N/S walls

        // move E/W walls, distance must be half of the width
        Vector3 prevEast = eastWall.gameObject.transform.position;
        Vector3 prevWest = westWall.gameObject.transform.position;

        // Example: a width of 6 moves the east wall to x = 3 and the west wall to x = -3, keeping
        // their y and z.
        eastWall.gameObject.transform.position = new Vector3(roomWidth / 2, prevEast.y, prevEast.z);
        westWall.gameObject.transform.position = new Vector3(-1 * roomWidth / 2, prevWest.y, prevWest.z);

        UpdateNSWallScaling();

        // The roof and floor take the same width, so they span the same distance as the walls.
        surfacePool.SetRoofWidth(roomWidth);
        SetFloorWidth(roomWidth);

    }

    private void UpdateWallsDepth() {
        // scale E/W walls

        // move N/S walls, distance must be half of the depth
        Vector3 prevNorth = northWall.gameObject.transform.position;
        Vector3 prevSouth = southWall.gameObject.transform.position;
        // Example: a depth of 4 puts the north wall at z = 2 and the south wall at z = -2.
        northWall.gameObject.transform.position = new Vector3(prevNorth.x, prevNorth.y, roomDepth / 2);
        southWall.gameObject.transform.position = new Vector3(prevSouth.x, prevSouth.y, -1 * roomDepth / 2);

        UpdateEWWallScaling();

        surfacePool.SetRoofDepth(roomDepth);
        SetFloorDepth(roomDepth);
    }

    private void UpdateNSWallScaling() {
        // Walls reach the roof height when the roof is on and use defaultWallHeight otherwise. A
        // later roof height change does not rescale them until width or depth is updated again.
        float yScale = surfacePool.IsRoofOn() ? surfacePool.GetRoofHeight() : defaultWallHeight;

        Vector3 northScaling = northWall.gameObject.transform.localScale;
        // Local x is the wall's length along its room edge. Local z keeps the north wall's current
        // value.
        northWall.gameObject.transform.localScale = new Vector3(roomWidth, yScale, northScaling.z);

        // The south wall copies the north wall's z scale, so both share one value.
        southWall.gameObject.transform.localScale = new Vector3(roomWidth, yScale, northScaling.z);

        northWall.AdjustWallHeight(yScale, false);
        southWall.AdjustWallHeight(yScale, false);
    }

    private void UpdateEWWallScaling() {
        float yScale = surfacePool.IsRoofOn() ? surfacePool.GetRoofHeight() : defaultWallHeight;

        Vector3 eastScaling = eastWall.gameObject.transform.localScale;
        eastWall.gameObject.transform.localScale = new Vector3(roomDepth, yScale, eastScaling.z);

        // The west wall copies the east wall's z scale. With the 90 and 270 degree turns, local x
        // runs along world z, which is why these walls take roomDepth.
        westWall.gameObject.transform.localScale = new Vector3(roomDepth, yScale, eastScaling.z);

        eastWall.AdjustWallHeight(yScale, false);
        westWall.AdjustWallHeight(yScale, false);
    }

    public void OnRoomWidthSliderChange()
    {
        roomWidth = roomWidthSlider.value;
        roomWidthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomWidth, true);

        UpdateWallsWidth();
    }

    public void OnRoomWidthInputChange()
    {
        // A valid width is stored, but the walls are not rebuilt here. The value reaches the
        // slider in OnRoomWidthInputDone.
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(roomWidthInput.text, out float newWidth)) {
            roomWidth = newWidth;
        }
    }

    public void OnRoomWidthInputDone()
    {
        // Slider.value clamps to the slider range and raises onValueChanged only when the value
        // differs.
        roomWidthSlider.value = roomWidth;
    }

    public void OnRoomDepthSliderChange()
    {
        roomDepth = roomDepthSlider.value;
        roomDepthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomDepth, true);

        UpdateWallsDepth();
    }

    public void OnRoomDepthInputChange()
    {
        // Unlike width, depth rebuilds the walls live on every valid keystroke; the slider follows
        // without rewriting the field being typed in.
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(roomDepthInput.text, out float newDepth)) {
            roomDepth = newDepth;
            roomDepthSlider.SetValueWithoutNotify(roomDepth);
            UpdateWallsDepth();
        }
    }

    public void onRoomDepthInputDone()
    {
        roomDepthSlider.value = roomDepth;
    }

    public void OnRoofStateChange(bool newRoofState)
    {
        surfacePool.EnableRoof(newRoofState);
        UpdateRoofPanelsOnOff();
    }

    private void UpdateRoofPanelsOnOff()
    {
        if (surfacePool.IsRoofOn()) {
            roofHeightSlider.interactable = true;
            roofHeightInput.interactable = true;
        } else {
            roofHeightSlider.interactable = false;
            roofHeightInput.interactable = false;
        }
    }

    public void OnRoofHeightSliderChange()
    {
        roomHeight = roofHeightSlider.value;
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomHeight, true);
        // Only the pool's roof changes. The walls keep their height until the next width or depth
        // update.
        surfacePool.SetRoofHeight(roomHeight);
    }

    public void OnRoofHeightInputChange()
    {
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(roofHeightInput.text, out float newHeight)) {
            roomHeight = newHeight;
            surfacePool.SetRoofHeight(roomHeight);
        }
    }

    public void OnRoofHeightInputDone()
    {
        roofHeightSlider.value = roomHeight;
    }

    private void SetFloorWidth(float newWidth)
    {
        Vector3 scale = floorObject.transform.localScale;
        // Only x is replaced, so a depth set earlier survives; SetFloorDepth likewise keeps x.
        floorObject.transform.localScale = new Vector3(newWidth, scale.y, scale.z);
    }

    private void SetFloorDepth(float newDepth) {
        Vector3 scale = floorObject.transform.localScale;
        floorObject.transform.localScale = new Vector3(scale.x, scale.y, newDepth);
    }

    public void OnSelectHeightInput()
    {
        // Focusing a field reformats the stored value with the flag set to false. The Done
        // handlers bring the slider back in sync.
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomHeight, false);
    }

    public void OnSelectWidthInput()
    {
        roomWidthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomWidth, false);
    }

    public void OnSelectDepthInput()
    {
        roomDepthInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roomDepth, false);
    }

    public void OnToggleUnitsFeet()
    {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.FEET;
        // Reruns UpdateMenu, so all three distances are shown in the new unit.
        UpdateMenu();
    }

    public void OnToggleUnitsMeters()
    {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.METERS;
        UpdateMenu();
    }
}
