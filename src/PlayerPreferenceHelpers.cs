/*
 * Unit-aware helpers for reading and formatting distances, plus quit and fullscreen controls,
 * reached through a static instance set in Awake. Distances are stored internally in meters. Every
 * conversion reads the current unit from PlayerPreferences.sharedInstance, so that instance must
 * exist before any call. Start subscribes the quit handler to the global app-quit event.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPreferenceHelpers : MonoBehaviour
{
    /// <summary>
    /// These characters are trimmed from both ends of typed input so that entries such as 12ft or
    /// 3m parse. The suffix itself is never read, so the current unit setting alone decides what
    /// the number means.
    /// </summary>
    private char[] charsToTrim = { 'f', 't', 'm' };
    public static PlayerPreferenceHelpers sharedInstance;
    void Awake()
    {
        sharedInstance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        GlobalEventManager.triggerAppQuit += OnAppQuit;
    }

    public bool ReadDistanceInputField(string input, out float outVal)
    {
        if (float.TryParse(input.Trim(charsToTrim), out _)) //Try and parse float
        {
            outVal = float.Parse(input.Trim(charsToTrim));
            // The typed value is taken in the user's units: with feet selected, 10ft gives 10 /
            // M_TO_FEET meters, and 3m is also read as 3 feet.
            if (PlayerPreferences.sharedInstance.DistanceUnits == Units.FEET)
            {
                outVal /= Constants.M_TO_FEET;
            }
            return true;
        }
        else
        {
            // Failure yields -1 and false, so callers must check the return value before using
            // outVal.
            outVal = -1f;
            Debug.Log("Can't parse " + input + "as a string!");
            return false;
        }
    }

    //Takes in a value in meters and formats it according to user preferences
    public string FormatDistanceUnitDisplay(float inputMeters, bool includeUnitsInString)
    {
        string returnString;
        if (PlayerPreferences.sharedInstance.DistanceUnits == Units.METERS)
        {
            // InputPrecision is a numeric format string; with F1, 3.14 meters prints as 3.1 m.
            returnString = inputMeters.ToString(PlayerPreferences.sharedInstance.InputPrecision);
            if (includeUnitsInString)
                returnString += " m";
        }
        else if (PlayerPreferences.sharedInstance.DistanceUnits == Units.FEET)
        {
            returnString = (inputMeters * Constants.M_TO_FEET).ToString(PlayerPreferences.sharedInstance.InputPrecision);
            if (includeUnitsInString)
                returnString += " ft";
        } else
        {
            // An unknown unit logs an error and returns an empty string; the number converters
            // below return their input unchanged in the same case.
            Debug.LogError("Trying to format a unit display with an unknown unit type!");
            returnString = "";
        }

        return returnString;
    }

    //Converts from the displayed number to an internal number
    //Internal number is always meters
    public float ReadDistanceNumber(float displayNum)
    {
        // Inverse of ConvertToUserDistance: turns a number shown in the user's units back into
        // meters.
        if (PlayerPreferences.sharedInstance.DistanceUnits == Units.METERS)
        {
            return displayNum;
        }else if (PlayerPreferences.sharedInstance.DistanceUnits == Units.FEET)
        {
            return displayNum * Constants.FEET_TO_M;
        }
        else
        {
            Debug.LogError("Unrecognized unit type");
            return displayNum;
        }
    }

    //Converts our internal number to a number the player can actually understand
    public float ConvertToUserDistance(float internalNum)
    {
        if (PlayerPreferences.sharedInstance.DistanceUnits == Units.METERS)
        {
            return internalNum;
        }
        else if (PlayerPreferences.sharedInstance.DistanceUnits == Units.FEET)
        {
            return internalNum * Constants.M_TO_FEET;
        }
        else
        {
            Debug.LogError("Unrecognized unit type");
            return internalNum;
        }
    }

    //unit display
    public string DistanceUnitDisplay()
    {
        if (PlayerPreferences.sharedInstance.DistanceUnits == Units.FEET)
        {
            return "ft";
        }
        else if (PlayerPreferences.sharedInstance.DistanceUnits == Units.METERS)
        {
            return "m";
        }
        else
        {
            Debug.LogError("Unrecognized unit type");
            return "";
        }
    }

    public static void OnAppQuit()
    {
        Debug.Log("Quitting application");
        // Application.Quit has no effect while running in the editor.
        Application.Quit();
    }

    public void EnableFullscreen()
    {
        PlayerPreferences.sharedInstance.IsFullscreen = true;
        // The preference flag is stored before the screen mode changes; ExclusiveFullScreen takes
        // over the display rather than using a borderless window.
        Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
    }

    public void DisableFullscreen()
    {
        PlayerPreferences.sharedInstance.IsFullscreen = false;
        Screen.fullScreenMode = FullScreenMode.Windowed;
    }

    public void SetFullscreen(bool newFullscreenState)
    {

        // Compares the request with the stored flag, not the actual screen mode, so a request that
        // matches the flag changes nothing.
        if (PlayerPreferences.sharedInstance.IsFullscreen == newFullscreenState)
        {
            return;
        }
        else if (newFullscreenState == true)
        {
            EnableFullscreen();
        }
        else
        {
            DisableFullscreen();
        }
    }
}
