/*
 * Static events that decouple the UI, the pools and the settings. Each delegate is null until
 * something subscribes, so senders invoke them with ?.Invoke. Subscriptions are never removed.
 */
using System;
using UnityEngine;

public static class GlobalEventManager
{
    #region Settings and graph
    public static Action OnFreqsChanged;
    public static Action OnScreenResolutionChanged;
    public static Action<float> OnPlotHeightChanged;
    public static Action<int> OnNumYLabelsChanged;
    public static Action onUnitsChanged;
    #endregion

    #region Save and load
    public static Action OnSaveClicked;
    public static Action OnLoadClicked;
    public static Action OnSaveData;   // Listeners copy their state into saveData
    public static Action OnLoadData;
    #endregion

    #region Room
    public static Action<bool> roofSetActive;
    public static Action<Vector2> roomDimsChanged;
    public static Action openRoomWizard;
    public static Action triggerRoomWizardConfirm;
    #endregion

    #region Speakers, walls and tables
    // Speaker ID (-1 for the ghost sub), new model and its mesh
    public static Action<int, SpeakerModel, Mesh> changeSpeakerModel;
    public static Action updateAllTabAs;
    public static Action updateAllTabBs;
    public static Action updateAllTabCs;
    public static Action updateSpeakerTable;
    public static Action deleteAllSources;
    public static Action deleteAllWalls;
    public static Action deleteEverything;
    public static Action<int> onTriggerSpeakerDeleteFromUIDelegate;   // Speaker number
    public static Action<int> onTriggerWallDeleteFromUIDelegate;      // Wall number
    public static Action onConfirmDeleteFromDeletePanel;
    public static Action onSpeakerWallEditMenuClose;
    #endregion

    #region Player tools and modes
    public static Action setPlayerToolToSelect;
    public static Action setPlayerToolToMove;
    public static Action setPlayerToolToMute;
    public static Action setPlayerToolToDelete;
    public static Action setPlayerModeToBuildSub;
    public static Action setPlayerModeToBuildWall;
    public static Action setPlayerModeToEditTable;
    #endregion

    #region Windows and app
    public static Action hideAllUIWindows;
    public static Action hideSettingsWindow;
    public static Action showDevWindowUIW;
    public static Action showGraphSettingsUIW;
    public static Action showPlayerPositionUIW;
    public static Action triggerAboutWindow;
    public static Action triggerReset;
    public static Action triggerAppQuit;
    #endregion
}
