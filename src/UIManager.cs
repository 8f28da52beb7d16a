using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main UI Manager script that contains the functionality to enable/disable the canvas objects
/// such as the menu button in the top right, the room panel etc. 
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check; the last UIManager to wake wins.
    /// </summary>
    public static UIManager Instance;
    /// <summary>
    /// Setting Toggle
    /// </summary>
    [Header("Menu Setting Toggle")]
    public Toggle[] toggles;

    /// <summary>
    /// Left Menu Toggles
    /// </summary>

    [Header("Left Menu Toggles")]
    [SerializeField] private UIToggleButton selectToolUIToggle;
    [SerializeField] private UIToggleButton moveToolUIToggle;
    [SerializeField] private UIToggleButton buildSubToolUIToggle;
    [SerializeField] private UIToggleButton buildWallToolUIToggle;
    [SerializeField] private UIToggleButton deleteToolUIToggle;
    [SerializeField] private UIToggleButton muteToolUIToggle;
    [SerializeField] private UIToggleButton tableModeUIToggle;

    [Header("Buttons")]
    public Button settingBtns; //button that triggers the dropdown listing directed to a certain page eg room/dev etc.
    public Button[] closeBtns; //button to close all windows.

    public Button[] resetBtns; //button to open the reset window
    public Button[] quitBtns; //button to open the quit window
    public Button[] deleteAllBtns; // button to open the delete all window

    [Header("Enable/Disable Panels")]
    public GameObject devPanel;
    public GameObject roomPanel;
    public GameObject speakerTable;
    public GameObject speakerbarpanel;
    public WallPanel wallPanel;
    public GameObject wallbarpanel;
    public GameObject settingPanel;
    public GameObject deletePanel;
    public GameObject resetPanel;
    public GameObject quitPanel;
    public GameObject speakerDeletePanel;
    public AboutPanel aboutPanel;
    public SpeakerPanel speakerPanel;
    public DeleteConfirmPanel confirmDeleteWindow;
    public SpeakerToBuild_UIWindow speakerToBuild_UIW;
    public GraphSettingsUIW graphSettingsUIW;
    [SerializeField] private MovePlayer_UIWindow movePlayer_UIW;
    [SerializeField] private ResetRoomWarning_UIWindow resetRoomModalWarning_UIW;

    [Header("ScriptReferences")]
    [SerializeField] private SourcePool sourcePool;
    [SerializeField] private SurfacePool surfacePool;
    public SpeakerTabUI speakerTabUI;
    
    private readonly float xPos = 21.038f;
    private void Awake()
    {
        Instance = this;


        #region Button Functions


        settingBtns.onClick.AddListener(() => { ToggleSettingPanel(); });

        // Each button gets its own listener; an empty array just wires nothing.
        foreach (Button btn in closeBtns) {
            btn.onClick.AddListener(() => { HideAllScreen(); });
        }          

        foreach (Button btn in resetBtns){
            btn.onClick.AddListener(() => { EnableResetPanel(); });
        }
        foreach(Button btn in quitBtns) { 
            btn.onClick.AddListener(() => { EnableQuitPanel(); });
        }
        foreach (Button btn in deleteAllBtns) { 
            btn.onClick.AddListener(() => { EnableDeletePanel(); });
        }

        // These subscriptions are never removed, so a destroyed UIManager would stay in the static
        // delegates.
        GlobalEventManager.onTriggerWallDeleteFromUIDelegate += OnTriggerWallDelete;
        GlobalEventManager.onTriggerSpeakerDeleteFromUIDelegate += OnTriggerSpeakerDelete;

        GlobalEventManager.triggerAboutWindow += EnableAboutPanel;
        GlobalEventManager.openRoomWizard += EnableRoomPanel;
        GlobalEventManager.hideAllUIWindows += HideAllScreen;
        GlobalEventManager.hideSettingsWindow += OnHideSettingsWindow;

        GlobalEventManager.triggerRoomWizardConfirm += EnableRoomModalWarning;
        GlobalEventManager.onConfirmDeleteFromDeletePanel += OnConfirmDeleteFromDeletePanel;

        GlobalEventManager.showPlayerPositionUIW += EnablePlayerPositionPanel;
        GlobalEventManager.showGraphSettingsUIW += EnableGraphSettingsWindow;
        GlobalEventManager.showDevWindowUIW += ShowDevWindowUIW;

        GlobalEventManager.setPlayerToolToSelect += OnSetPlayerToolToSelect;

        #endregion

    }

    public void Start()
    {
        #region Toggle event connections
        // Listeners read isOn from the toggle rather than the passed bool; each handler acts only
        // on the switch to on, not off.
        selectToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnSelectToolToggleChange(selectToolUIToggle.GetToggle()));
        moveToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnMoveToolToggleChange(moveToolUIToggle.GetToggle()));
        buildSubToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnBuildSubToggleChange(buildSubToolUIToggle.GetToggle()));
        buildWallToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnBuildWallToggleChange(buildWallToolUIToggle.GetToggle()));
        deleteToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnDeleteToolToggleChange(deleteToolUIToggle.GetToggle()));
        muteToolUIToggle.GetToggle().onValueChanged.AddListener((a) => OnMuteToolToggleChange(muteToolUIToggle.GetToggle()));
        tableModeUIToggle.GetToggle().onValueChanged.AddListener((a) => OnTableToolToggleChange(tableModeUIToggle.GetToggle()));
        #endregion
  
    }

    #region Toggles
    public void OnSelectToolToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // Every tool switch closes all panels first so only the new tool's UI stays open.
            HideAllScreen();
            GlobalEventManager.setPlayerToolToSelect?.Invoke();
        }
    }

    public void OnMoveToolToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            HideAllScreen();
            GlobalEventManager.setPlayerToolToMove?.Invoke();
            OnHideSettingsWindow();
        }
    }

    public void OnBuildSubToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            HideAllScreen();
            OnClickBuildSpeakerButton();

            OnHideSettingsWindow();
        }
    }
    public void OnBuildWallToggleChange(Toggle toggle)
    {
        
        if (toggle.isOn)
        {
            HideAllScreen();

            GlobalEventManager.setPlayerModeToBuildWall?.Invoke();

            OnHideSettingsWindow();
        }
    }

    public void OnDeleteToolToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            HideAllScreen();
            GlobalEventManager.setPlayerToolToDelete?.Invoke();


            OnHideSettingsWindow();
        }
    }

    public void OnMuteToolToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            HideAllScreen();
            GlobalEventManager.setPlayerToolToMute?.Invoke();


            OnHideSettingsWindow();
        }
    }

    public void OnTableToolToggleChange(Toggle toggle)
    {
        if (toggle.isOn)
        {
            HideAllScreen();
            GlobalEventManager.setPlayerModeToEditTable?.Invoke();
            // The table is shown before the update events are raised, so its listeners work on an
            // active hierarchy.
            speakerTable.SetActive(true);

            GlobalEventManager.updateAllTabCs?.Invoke();
            GlobalEventManager.updateSpeakerTable?.Invoke();

            //When table opens, open Tab A panel first
            speakerTabUI.UpdateTabAUI(speakerTabUI.tab_A.isOn);

            OnHideSettingsWindow();
        }
    }
    #endregion

    //When we hit the build sub button, check the users preference to show the speaker select window or not
    public void OnClickBuildSpeakerButton()
    {
        // The user preference decides whether a speaker picker opens first or build mode starts at
        // once.
        if (PlayerPreferences.sharedInstance.ShowSpeakerSelectWhenBuilding)
        {
            Debug.Log("Showing speaker select window");
            speakerToBuild_UIW.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("Bypassing speaker select window and going straight to build mode");
            GlobalEventManager.setPlayerModeToBuildSub?.Invoke();
        }

    }

    public void OnHideSettingsWindow()
    {
        if (settingPanel.activeSelf)
        {
            Debug.Log("Hiding settings panel");
            settingPanel.SetActive(false);
        }
    }

    public void EnableRoomModalWarning()
    {
        resetRoomModalWarning_UIW.gameObject.SetActive(true);
    }
    /// <summary>
    /// Enable Room Panel.
    /// </summary>
    public void EnableRoomPanel()
    {
        HideAllScreen();
        roomPanel.SetActive(true);
    }
    /// <summary>
    /// Enable confirm delete panel
    /// </summary>
    public void EnableConfirmDeleteWindow()
    {
        confirmDeleteWindow.gameObject.SetActive(true);
    }
    /// <summary>
    /// Enable Speaker Panel
    /// </summary>
    public void EnableSpeakerPanel(PointSource speakerToRef)
    {
        speakerPanel.SetReferencedSpeaker(speakerToRef);
        speakerPanel.gameObject.SetActive(true);
        speakerPanel.UpdateEntry();
    }
    /// <summary>
    /// Enable Wall Panel
    /// </summary>
    public void EnableWallPanel(Surface wallToRef)
    {
        wallPanel.SetReferencedSurface(wallToRef);
        wallPanel.gameObject.SetActive(true);
    }
    public void EnablePlayerPositionPanel()
    {
        movePlayer_UIW.gameObject.SetActive(true);
    }
    public void EnableGraphSettingsWindow()
    {
        graphSettingsUIW.gameObject.SetActive(true);
    }
    /// <summary>
    /// Enable the delete panel, which holds the functionality of deleting all walls and speakers
    /// </summary>
    public void EnableDeletePanel()
    {
        HideAllScreen();
        deletePanel.SetActive(true);

    }
    /// <summary>
    /// Enable the reset panel
    /// </summary>
    private void EnableResetPanel()
    {
     
        HideAllScreen();
        resetPanel.SetActive(true);
    }

    private void EnableQuitPanel()
    {

        HideAllScreen();
        quitPanel.SetActive(true);

    }

    
    /// <summary>
    /// Disable Speaker Panel and Wall Panel
    /// </summary>
    public void DisableSpeakerAndWallPanel()
    {


        speakerPanel.gameObject.SetActive(false);
        wallPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// To enable and disable Setting panel in top right of screen
    /// </summary>
    private void ToggleSettingPanel()
    {
        bool open = !settingPanel.activeSelf;
        // Opening settings turns the select tool on, before the panel shows, since the select
        // handler hides the settings window; closing sets it off, which does not fire a tool
        // handler since they act only on turning on.
        selectToolUIToggle.GetToggle().isOn = open;
        settingPanel.SetActive(open);


    }
    /// <summary>
    /// Enable about panel.
    /// </summary>
    private void EnableAboutPanel()
    {
        aboutPanel.gameObject.SetActive(true);
    }

    #region CLOSE ALL CANVAS OBJECTS
    /// <summary>
    /// Effectively close all panels. Called by many global delegates that are listening for it
    /// Could mostly do a check if these are being viewed already just as a slight optimization and to reduce 'excess' calls
    /// that can lead to unintended behavior. 
    /// </summary>
    public void HideAllScreen()
    {
        // The settings, dev and about panels are left as they are; settings is closed separately
        // through OnHideSettingsWindow.
        roomPanel.SetActive(false);
        speakerTable.SetActive(false);
        wallPanel.gameObject.SetActive(false);
        deletePanel.SetActive(false);
        resetPanel.SetActive(false);
        quitPanel.SetActive(false);

        speakerbarpanel.SetActive(false);
        wallbarpanel.SetActive(false);

        confirmDeleteWindow.gameObject.SetActive(false);
        speakerPanel.gameObject.SetActive(false);

        resetRoomModalWarning_UIW.gameObject.SetActive(false);
        speakerToBuild_UIW.gameObject.SetActive(false);
        movePlayer_UIW.gameObject.SetActive(false);
        graphSettingsUIW.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// The trigger to request for wall delete. Likely fired from the  UIWall script clicking the delete button on the UIWall View
    /// </summary>
    /// <param name="wallIDToDelete"></param>
    public void OnTriggerWallDelete(int wallIDToDelete)
    {
        confirmDeleteWindow.SetWarningTextToWall();
        // The ID is used directly as an index into the pool, so it must be within pooledObjects or
        // this throws.
        confirmDeleteWindow.SetObjectToDelete(surfacePool.pooledObjects[wallIDToDelete].gameObject);
        confirmDeleteWindow.gameObject.SetActive(true);

    }

    /// <summary>
    /// The trigger to request for speaker delete. Likely fired from the UISpeaker script clicking the delete button on the UISpeaker View
    /// </summary>
    /// <param name="speakerIDToDelete"></param>
    public void OnTriggerSpeakerDelete(int speakerIDToDelete)
    {
        confirmDeleteWindow.SetWarningTextToSpeaker();
        // Same rule: the speaker ID indexes the source pool directly.
        confirmDeleteWindow.SetObjectToDelete(sourcePool.pooledObjects[speakerIDToDelete].gameObject);
        confirmDeleteWindow.gameObject.SetActive(true);
    }
    //Call to just remove the UI and not do anything else, in the event that the results of deletion are already taken care of
    //through using of this method
    public void OnConfirmDeleteFromDeletePanel()
    {
        //if in table mode, dont need to worry about switching to the select tool. 
        if (speakerTable.activeSelf)
        {
            Debug.Log("Confirming delete from Table View; nothing else to do from the UI");
            return;
        }
        //if panel is active, then we are deleting it from the panel. Necessitating the removal of the UI window under certain cirumstances.
        else if(wallPanel.gameObject.activeSelf || speakerPanel.gameObject.activeSelf)
        {
            // Deleted from a single-object panel: that panel now has nothing to show, so
            // everything is closed and the select tool restored.
            HideAllScreen();
            GlobalEventManager.setPlayerToolToSelect?.Invoke();
        }
        else
        {
            Debug.LogError("Deleting something from the confirm window, but where is this called from?");
        }       
    }

    /// <summary>
    /// Switches to the dev window ui
    /// </summary>
    private void ShowDevWindowUIW()
    {
        devPanel.SetActive(true);
    }

    //this only called by the UIManager to set the state to SELECT TOOL
    private void OnSetPlayerToolToSelect()
    {
        // Setting isOn raises the toggle's change event, which runs OnSelectToolToggleChange and
        // raises setPlayerToolToSelect again; this only repeats if the toggle was off, since isOn
        // fires only on change.
        selectToolUIToggle.GetToggle().isOn = true;
    }
}
