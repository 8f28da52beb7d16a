/*
 * Drives a settings sidebar with two collapsible sections, one for preferences and one for the
 * ceiling. Awake collapses both and wires each arrow button to flip its section's flag, turn its
 * arrow with a DOTween rotation and swap the detail rows. Start wires the unit and roof toggle
 * pairs, the height field and the buttons that raise global window events. OnEnable pulls units,
 * roof state and height from PlayerPreferences and SurfacePool, so the toggles match whenever the
 * panel reappears. Roof on and off go out through a global event, while height is written to
 * SurfacePool directly.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingPanel : MonoBehaviour
{
    /// <summary>
    /// Items[0] belongs to the preferences section and Items[1] to the ceiling section. Each needs
    /// at least three children, because the third child is hidden while its section is open.
    /// </summary>
    public GameObject[] Items;
    
    public Image preferenceArrowImage, ceilingArrowImage;
    public Button[] preferenceArrowBtn, ceilingArrowBtn;

    [Header("Toggle State")]
    public Toggle roofOnToggle;
    public Toggle roofOffToggle;
    [SerializeField] private IncDecFieldSimple roofHIF;

    [Space(10)]
    public Toggle meterToggle;
    public Toggle feetToggle;

    [Header("Selected/Deselected Color for Toggle")]
    public Color selectedColor;
    public Color deSelecetColor;

    [Header("Enable/Disable Gameobject")]
    public GameObject unitsPanel;
    public GameObject preferenceRotateSub, preferenceFullScreen;
    public GameObject ceilingOnOff, ceilingHeight;
    public Button triggerAbout;

    [Header("New Buttons")]
    [SerializeField] private Button showDevPanelButton;
    [SerializeField] private Button showGraphSettingsButton;
    [SerializeField] private Button setPlayerPosButton;
    [SerializeField] private Button roomWizardButton;

    /// <summary>
    /// Expanded state of each section. Both start false, matching the rows hidden in Awake.
    /// </summary>
    private bool onClickPreference, onClickCeiling;

    void Awake()
    {
        unitsPanel.SetActive(false);
        preferenceRotateSub.SetActive(false);
        preferenceFullScreen.SetActive(false);
        ceilingOnOff.SetActive(false);
        ceilingHeight.SetActive(false);
        foreach(Button btn in preferenceArrowBtn)
        {
            // Every button in a list flips the same flag, so presses on two different buttons open
            // the section and then close it.
            btn.onClick.AddListener(() => RotateArrowPreference(0.40f));
        }
        foreach(Button btn in ceilingArrowBtn)
        {
            btn.onClick.AddListener(() => RotateArrowCeiling(0.40f));
        }
    }
    void Start()
    {
        // The lambdas drop the new bool and pass the toggle, so each handler reads isOn itself.
        feetToggle.onValueChanged.AddListener((_) => OnFeetToggleChange(feetToggle));
        meterToggle.onValueChanged.AddListener((_) => OnMeterToggleChange(meterToggle));
        roofOnToggle.onValueChanged.AddListener((_) => OnRoofOnToggleChange(roofOnToggle));
        roofOffToggle.onValueChanged.AddListener((_) => OnRoofOffToggleChange(roofOffToggle));
        triggerAbout.onClick.AddListener(InvokeTriggerEventWindow);
        roomWizardButton.onClick.AddListener(OnRoomWizardClick);
        roofHIF.OnValueChanged.AddListener(OnRoofHeightChange);
        setPlayerPosButton.onClick.AddListener(OnPlayerPositionMenuClick);
        showGraphSettingsButton.onClick.AddListener(OnDisplayGraphSettingsClick);

        // Seeds the height field. OnEnable repeats this on every later enable.
        roofHIF.SetValFromNumber(SurfacePool.sharedInstance.GetRoofHeight());
        showDevPanelButton.onClick.AddListener(OnDevButtonClicked);
    }

    private void OnPlayerPositionMenuClick()
    {
        GlobalEventManager.showPlayerPositionUIW?.Invoke();
    }

    private void OnDisplayGraphSettingsClick()
    {
        GlobalEventManager.showGraphSettingsUIW?.Invoke();
    }

    private void OnRoomWizardClick() {
        GlobalEventManager.triggerRoomWizardConfirm?.Invoke();
    }

    /// <summary>
    /// On the first enable this runs before Start, so the isOn writes below reach no listeners yet.
    /// On later enables they reach the handlers, which act only for a toggle that turns on.
    /// </summary>
    void OnEnable()
    {
        Units units = PlayerPreferences.sharedInstance.DistanceUnits;
        if (units == Units.FEET){
            meterToggle.isOn = false;
            feetToggle.isOn = true;
        }
        else if (units == Units.METERS){
            feetToggle.isOn = false;
            meterToggle.isOn = true;
        }
        else {
            Debug.LogError("Unrecognized unit type");
        }

        if (SurfacePool.sharedInstance.IsRoofOn())
        {
            roofOffToggle.isOn = false;
            roofOnToggle.isOn = true;
            // The height row shows only while the ceiling section is open.
            ceilingHeight.SetActive(onClickCeiling);
        }
        else
        {
            roofOnToggle.isOn = false;
            roofOffToggle.isOn = true;
            ceilingHeight.SetActive(false);
        }

        roofHIF.SetValFromNumber(SurfacePool.sharedInstance.GetRoofHeight());
    }

    private void InvokeTriggerEventWindow(){
        GlobalEventManager.triggerAboutWindow?.Invoke();
    }

    private void RotateArrowPreference(float duration)
    {
        onClickPreference = !onClickPreference;
        // Every open or close also hides all screens.
        UIManager.Instance.HideAllScreen();
        if (onClickPreference)
        {
            // The arrow turns to -90 degrees over the duration when opening and back to zero when
            // closing; RotateMode.Fast takes the shortest way round.
            preferenceArrowImage.transform.DOLocalRotate(new Vector3(0, 0, -90), duration, RotateMode.Fast);
            unitsPanel.SetActive(true);
            preferenceRotateSub.SetActive(true);
            preferenceFullScreen.SetActive(true);
            Items[0].transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            preferenceArrowImage.transform.DOLocalRotate(Vector3.zero, duration, RotateMode.Fast);
            unitsPanel.SetActive(false);
            preferenceRotateSub.SetActive(false);
            preferenceFullScreen.SetActive(false);
            Items[0].transform.GetChild(2).gameObject.SetActive(true);
        }
    }
    private void RotateArrowCeiling(float duration)
    {
        onClickCeiling = !onClickCeiling;
        UIManager.Instance.HideAllScreen();
        if (onClickCeiling)
        {
            ceilingArrowImage.transform.DOLocalRotate(new Vector3(0, 0, -90), duration, RotateMode.Fast);
            ceilingOnOff.SetActive(true);
            // Reads the toggle, not the pool, so the height row follows what the panel currently
            // shows.
            if (roofOnToggle.isOn)
            {
                ceilingHeight.SetActive(true);
            }
            Items[1].transform.GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            ceilingArrowImage.transform.DOLocalRotate(Vector3.zero, duration, RotateMode.Fast);
            ceilingOnOff.SetActive(false);
            ceilingHeight.SetActive(false);
            Items[1].transform.GetChild(2).gameObject.SetActive(true);
        }
    }
    public void OnFeetToggleChange(Toggle feetToggle){
        Debug.Log("Curr units = "+PlayerPreferences.sharedInstance.DistanceUnits.ToString());
        // Acts only when this toggle turns on and the unit actually differs. As a result, the
        // partner toggle turning off and the sync in OnEnable write nothing.
        if (feetToggle.isOn && PlayerPreferences.sharedInstance.DistanceUnits != Units.FEET){
            Debug.Log("Changing units to Feet from preferences!");
            PlayerPreferences.sharedInstance.DistanceUnits = Units.FEET;
        }
    }

    public void OnMeterToggleChange(Toggle meterToggle){
        Debug.Log("Curr units = "+PlayerPreferences.sharedInstance.DistanceUnits.ToString());
        if (meterToggle.isOn && PlayerPreferences.sharedInstance.DistanceUnits != Units.METERS){
            Debug.Log("Changing units to Meters from preferences!");
            PlayerPreferences.sharedInstance.DistanceUnits = Units.METERS;
        }
    }

    public void OnRoofOnToggleChange(Toggle roofOnToggle){
        Debug.Log("Clicked on Toggle Off");

        // Acts only when turned on, so of the pair, only the toggle being switched on raises
        // roofSetActive.
        if (roofOnToggle.isOn){
            GlobalEventManager.roofSetActive?.Invoke(true);
            // Unlike RotateArrowCeiling, this shows the height row whether or not the ceiling
            // section is open.
            ceilingHeight.SetActive(true);
        }
    }

    public void OnRoofOffToggleChange(Toggle roofOffToggle){
        Debug.Log("Clicked on Toggle");

        if (roofOffToggle.isOn){
            GlobalEventManager.roofSetActive?.Invoke(false);
            ceilingHeight.SetActive(false);
        }
    }

    public void OnRoofHeightChange(float newHeight)
    {
        // Writes the height straight to the shared pool instead of going through a global event.
        SurfacePool.sharedInstance.SetRoofHeight(newHeight);
    }

    public void OnDevButtonClicked()
    {
        GlobalEventManager.showDevWindowUIW?.Invoke();
    }
}
