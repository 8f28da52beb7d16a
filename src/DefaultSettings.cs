/*
 * Inspector-set startup defaults, exposed through a static instance that Awake assigns. Readers
 * must run after Awake, and with several instances the last one to wake wins.
 */
using UnityEngine;

public class DefaultSettings : MonoBehaviour
{
    public static DefaultSettings sharedInstance;

    //Other
    public bool rotateSubSettingDefault = false;

    public PlayerMode defaultPlayerMode;
    public PlayerTool defaultPlayerTool;

    /// <summary>
    /// Room defaults are in meters. PlayerPreferences combines width and depth into its room
    /// dimensions at Start.
    /// </summary>
    public float defaultRoomWidthMeters;
    public float defaultRoomDepthMeters;
    public float defaultRoofHeightMeters;

    public bool noShowSpeakerSelectWhenBuilding = false; //Disable placement panel as default

    void Awake()
    {
        sharedInstance = this;
    }

    //PlayerPreferenceHelpers
    public string defaultPrecision = "F1";

    //GraphNumberScroll
    public float graphYLabelWidth = 50f;



}
