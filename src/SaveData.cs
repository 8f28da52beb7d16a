/*
 * Plain settings fields that PlayerPreferences serializes with JsonUtility; every public field
 * becomes a JSON key named after that field.
 */
using UnityEngine;

//What settings, if any are not currently being saved that you want to save?
//Add them here!
[System.Serializable]
public class SaveData : MonoBehaviour
{
    #region Stored Settings
    /// <summary>
    /// Field names are the keys in prefs.txt, so after a rename, older files leave the renamed
    /// field at its current value on load.
    /// </summary>
    public bool ShowSpeakerSelectWhenBuilding; //Do you want the placement panel to open when you place a new speaker?
    public bool fullscreenOn; //Is the game in fullscreen?
    public bool rotateSubOnPlacement; //Do you want to automatically rotate subs when you place them as GroundStack?

    //Plotting Settings
    public Units distanceUnits; //Meters or Feet
    /// <summary>
    /// minSPLToPlot and maxSPLToPlot are also subtracted to give SPLRangeToPlot.
    /// </summary>
    public bool normalizePlot; //Normalize anywhere between minSPLToPlot and maxSPLToPlot
    public float minSPLToPlot; //If normalizing, the minimum SPL to plot
    public float maxSPLToPlot; //If normalizing, the maximum SPL to plot
    public bool plotMusicalNotes; //To use MIDI values or not
    /// <summary>
    /// The MIDI bounds and the min, max and count frequency fields are changed through
    /// PlayerPreferences setters that rebuild the frequency list.
    /// </summary>
    public int midiLowNote; //Lowest MIDI note to write/read results from
    public int midiHighNote; //Highest MIDI note to write/read results from
    public float minFreq;  //If not using musical notes, the minimum frequency to write/read results from. Only used for SFR and IndItem
    public float maxFreq;   //If not using musical notes, the maximum frequency to write/read results from. Only used for SFR and IndItem
    public int numFreqs;   //If not using musical notes, the number of frequencies to write/read results from. Only used for SFR and IndItems
    public float plotHeight; //Desired height in the level to plot results. Only used for SFR and IndItems.
    public int numPlotYLabels; //Number of labels to use on the 2D heatmap graphs
    #endregion
}
