/*
 * Mirrors roof and player settings in a menu and writes edits back. UpdateMenu pulls roof state
 * and height from surfacePool and the rotate and fullscreen flags from PlayerPreferences, and the
 * handlers push each change the other way. The slider, the text field and the pool all follow the
 * roofHeight field; typed values apply at once and the slider catches up when editing ends.
 * Switching units rewrites the preference and reruns UpdateMenu, so every distance is reformatted.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PreferencesMenu : MenuBase
{

    [SerializeField] private SurfacePool surfacePool;

    [Header("UI stuff")]
    [SerializeField] private Toggle roofOnToggle;
    [SerializeField] private Slider roofHeightSlider;
    [SerializeField] private TMP_InputField roofHeightInput;
    [SerializeField] private Toggle rotateSubToggle;
    [SerializeField] private GameObject fullScreenMenu;
    [SerializeField] private Toggle fullscreenToggle;

    /// <summary>
    /// Last accepted roof height. It survives invalid typing, so OnRoofHeightInputDone can restore
    /// the slider from it.
    /// </summary>
    private float roofHeight;

    private void Start()
    {
        fullScreenMenu.SetActive(true);
    }

    public override void OnMenuOpen()
    {
        base.gameObject.SetActive(true);
        UpdateMenu();
    }

    public override void OnMenuClose()
    {
        base.gameObject.SetActive(false);
    }

    private void UpdateMenu()
    {
        // update toggle
        roofOnToggle.isOn = surfacePool.IsRoofOn();
        UpdateRoofPanelsOnOff();


        // read state of roof and update those
        roofHeight = surfacePool.GetRoofHeight();
        roofHeightSlider.value = roofHeight;
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roofHeight, true);

        // update rotate sub setting
        rotateSubToggle.isOn = PlayerPreferences.sharedInstance.RotateSubOnPlacement;
        fullscreenToggle.isOn = PlayerPreferences.sharedInstance.IsFullscreen;
    }

    public void OnRoofStateChange(bool newRoofState)
    {
        surfacePool.EnableRoof(newRoofState);
        // Re-reads the pool instead of trusting newRoofState, so the height controls follow
        // whatever state EnableRoof left.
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
        roofHeight = roofHeightSlider.value;
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roofHeight, true);
        surfacePool.SetRoofHeight(roofHeight);
    }

    public void OnRoofHeightInputChange()
    {
        // Text that does not parse leaves roofHeight and the pool untouched, so half-typed input
        // is ignored until it becomes valid.
        if (PlayerPreferenceHelpers.sharedInstance.ReadDistanceInputField(roofHeightInput.text, out float newHeight)) {
            roofHeight = newHeight;
            surfacePool.SetRoofHeight(roofHeight);
        }
    }

    public void OnRoofHeightInputDone()
    {
        // Slider.value clamps to the slider's min and max, so a typed height outside that range
        // shows at the nearest end.
        roofHeightSlider.value = roofHeight;
    }

    public void OnSelectHeightInput()
    {
        roofHeightInput.text = PlayerPreferenceHelpers.sharedInstance.FormatDistanceUnitDisplay(roofHeight, false);
    }

    public void OnRotateSubSettingChange(bool newRotateSubSetting)
    {
        PlayerPreferences.sharedInstance.RotateSubOnPlacement = newRotateSubSetting;
    }

    public void OnToggleUnitsFeet()
    {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.FEET;
        UpdateMenu();
    }

    public void OnToggleUnitsMeters()
    {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.METERS;
        UpdateMenu();
    }
}
