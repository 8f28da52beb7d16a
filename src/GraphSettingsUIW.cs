/*
 * Lets the user edit graph plotting preferences through toggles and increment/decrement fields,
 * and writes each change straight into PlayerPreferences.sharedInstance with no separate apply
 * step. OnEnable copies the stored values into the fields, then UpdateInteractableFields shows or
 * hides control groups based on the two toggles. On the first activation Unity runs OnEnable
 * before Start, so the fields are filled before any listener is attached. The MIDI note and
 * frequency handlers keep low below high by putting a field back to its stored value when a change
 * would cross the other bound. Closing only deactivates the window, since the preferences already
 * hold every accepted edit.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GraphSettingsUIW : MonoBehaviour
{
    [SerializeField] private Button okButton;

    // plot normalized
    [SerializeField] private Toggle normalizePlotToggle;
    // plot height
    [SerializeField] private IncDecFieldSimple plotHField;
    // num Y labels
    [SerializeField] private IncDecFieldSimple numYLabelsField;
    // SPL High
    [SerializeField] private IncDecFieldSimple MaxSPLField;
    // SPL Low
    [SerializeField] private IncDecFieldSimple MinSPLField;
    // Use music notes
    [SerializeField] private Toggle useMusicNotesToggle;
    // Lowest midi note
    [SerializeField] private IncDecFieldSimple MinMIDINoteField;
    // Highest midi note
    [SerializeField] private IncDecFieldSimple MaxMIDINoteField;
    // Frequency text for midi note
    [SerializeField] private TextMeshProUGUI MinMIDINoteDisplayText;
    [SerializeField] private TextMeshProUGUI MaxMIDINoteDisplayText;
    // Lowest frequency to plot
    [SerializeField] private IncDecFieldSimple MinFreqField;
    // Highest frequency to plot
    [SerializeField] private IncDecFieldSimple MaxFreqField;
    // number of frequencies to plot
    [SerializeField] private IncDecFieldSimple NumFreqsField;

    // Start is called before the first frame update
    void Start()
    {
        // Toggle listeners wrap the handlers in lambdas that drop the bool argument; the handlers
        // read isOn from the toggle fields themselves.
        okButton.onClick.AddListener(OnCloseWindow);
        normalizePlotToggle.onValueChanged.AddListener((bool a) => {OnNormalizeToggleChange(normalizePlotToggle);});
        plotHField.OnValueChanged.AddListener(OnPlotHFieldChange);
        numYLabelsField.OnValueChanged.AddListener(OnNumYLabelsFieldChange);
        MaxSPLField.OnValueChanged.AddListener(OnMaxDBSPLChange);
        MinSPLField.OnValueChanged.AddListener(OnMinDBSPLChange);
        useMusicNotesToggle.onValueChanged.AddListener((bool a) => {OnMusicNotesToggleChange(useMusicNotesToggle);});
        MinMIDINoteField.OnValueChanged.AddListener(OnMidiLowNoteChange);
        MaxMIDINoteField.OnValueChanged.AddListener(OnMidiHighNoteChange);
        MinFreqField.OnValueChanged.AddListener(OnMinFreqChange);
        MaxFreqField.OnValueChanged.AddListener(OnMaxFreqChange);
        NumFreqsField.OnValueChanged.AddListener(OnNumFreqsChange);
    }

    /// <summary>
    /// Runs on every activation, reloading all fields from the preferences.
    /// </summary>
    void OnEnable()
    {
        // Set window field values to preferences values
        normalizePlotToggle.isOn = PlayerPreferences.sharedInstance.NormalizePlot;
        plotHField.SetValFromNumber(PlayerPreferences.sharedInstance.PlotHeight);
        numYLabelsField.SetValFromNumber(PlayerPreferences.sharedInstance.NumPlotYLabels);

        MinSPLField.SetValFromNumber(PlayerPreferences.sharedInstance.MinSPLToPlot);
        MaxSPLField.SetValFromNumber(PlayerPreferences.sharedInstance.MaxSPLToPlot);

        useMusicNotesToggle.isOn = PlayerPreferences.sharedInstance.PlotMusicalNotes;
        MinMIDINoteField.SetValFromNumber(PlayerPreferences.sharedInstance.MIDILowNote);
        MaxMIDINoteField.SetValFromNumber(PlayerPreferences.sharedInstance.MIDIHighNote);

        // Visibility is settled before the three frequency fields are filled, and those fields are
        // set through the NoNotify setter, unlike the fields above.
        UpdateInteractableFields();

        MinFreqField.SetValFromNumberNoNotify(PlayerPreferences.sharedInstance.MinFreq);
        MaxFreqField.SetValFromNumberNoNotify(PlayerPreferences.sharedInstance.MaxFreq);
        NumFreqsField.SetValFromNumberNoNotify(PlayerPreferences.sharedInstance.NumFreqs);
    }

    public void OnCloseWindow()
    {
        gameObject.SetActive(false);
    }

    public void OnNormalizeToggleChange(Toggle change)
    {
        // Reads the serialized toggle directly, so the change argument is not used.
        PlayerPreferences.sharedInstance.NormalizePlot = normalizePlotToggle.isOn;
        UpdateInteractableFields();
    }

    public void OnPlotHFieldChange(float newH)
    {
        PlayerPreferences.sharedInstance.PlotHeight = newH;
    }

    public void OnNumYLabelsFieldChange(float newNumYLabels)
    {
        // The cast truncates toward zero, so a field value of 4.7 stores 4 labels.
        PlayerPreferences.sharedInstance.NumPlotYLabels = (int)newNumYLabels;
    }

    public void OnMaxDBSPLChange(float newMaxDBSPL)
    {
        PlayerPreferences.sharedInstance.MaxSPLToPlot = newMaxDBSPL;
    }

    public void OnMinDBSPLChange(float newMinDBSPL)
    {
        PlayerPreferences.sharedInstance.MinSPLToPlot = newMinDBSPL;
    }

    private void OnMusicNotesToggleChange(Toggle change)
    {
        PlayerPreferences.sharedInstance.PlotMusicalNotes = useMusicNotesToggle.isOn;
        UpdateInteractableFields();
    }

    /// <summary>
    /// Only MaxSPLField depends on normalization, and MinSPLField stays visible either way. With
    /// musical notes on, the frequency group is hidden and the MIDI labels are refreshed; otherwise
    /// the MIDI group is hidden and the frequency group shown.
    /// </summary>
    private void UpdateInteractableFields()
    {
        // Enable all fields based on toggles

        // Normalize SPL Plot
        if (PlayerPreferences.sharedInstance.NormalizePlot)
        {
            MaxSPLField.gameObject.SetActive(false);
        }
        else
        {
            MaxSPLField.gameObject.SetActive(true);
        }

        // Plot Music Notes or Frequencies
        if (PlayerPreferences.sharedInstance.PlotMusicalNotes)
        {
            ShowMIDINoteControls();
            HideFreqControls();

            // The labels read the stored MIDI notes, so they show the preference values rather
            // than any field value that was rejected.
            UpdateMinMidiText();
            UpdateMaxMidiText();
        }
        else
        {
            HideMIDINoteControls();
            ShowFreqControls();
        }
    }

    void OnMidiLowNoteChange(float newMidiLowNote)
    {
        // Equal low and high notes are allowed; only a low note above the current high field is
        // rejected. Example: with the high field at 60 and the low changed to 64, the field is set
        // back to the stored low note and the preference stays unchanged.
        if (newMidiLowNote > MaxMIDINoteField.GetVal())
        {
            MinMIDINoteField.SetValFromNumber(PlayerPreferences.sharedInstance.MIDILowNote);
        }
        else
        {
            PlayerPreferences.sharedInstance.MIDILowNote = (int)newMidiLowNote;
        }

        // Runs after either branch, so the label always shows the frequency of the stored low
        // note.
        UpdateMinMidiText();
    }

    void OnMidiHighNoteChange(float newMidiHighNote)
    {
        // Mirror of the low-note check: a high note below the low field is rejected, while an
        // equal value is accepted.
        if (newMidiHighNote < MinMIDINoteField.GetVal())
        {
            MaxMIDINoteField.SetValFromNumber(PlayerPreferences.sharedInstance.MIDIHighNote);
        }
        else
        {
            // The int cast truncates fractional field values, so 71.9 is stored as 71.
            PlayerPreferences.sharedInstance.MIDIHighNote = (int)newMidiHighNote;
        }

        UpdateMaxMidiText();
    }

    void OnMinFreqChange(float newMinFreq)
    {
        // Unlike the MIDI checks, equality is rejected here, so the frequency range cannot
        // collapse to a single value. Example: with the max field at 1000, a min of 1000 is put
        // back to the stored min.
        if (newMinFreq >= MaxFreqField.GetVal())
        {
            MinFreqField.SetValFromNumber(PlayerPreferences.sharedInstance.MinFreq);
        }
        else
        {
            PlayerPreferences.sharedInstance.MinFreq = newMinFreq;
        }
    }

    void OnMaxFreqChange(float newMaxFreq)
    {
        // Also strict: a max equal to the min field is refused.
        if (newMaxFreq <= MinFreqField.GetVal())
        {
            MaxFreqField.SetValFromNumber(PlayerPreferences.sharedInstance.MaxFreq);
        }
        else
        {
            PlayerPreferences.sharedInstance.MaxFreq = newMaxFreq;
        }
    }

    void OnNumFreqsChange(float newNumFreqs)
    {
        // Truncated by the cast in the same way as the other integer preferences.
        PlayerPreferences.sharedInstance.NumFreqs = (int)newNumFreqs;
    }

    /// <summary>
    /// Acts on each field's parent object, so the whole row containing the field is shown or
    /// hidden, not just the field itself.
    /// </summary>
    public void ShowMIDINoteControls()
    {
        MinMIDINoteField.transform.parent.gameObject.SetActive(true);
        MaxMIDINoteField.transform.parent.gameObject.SetActive(true);
    }

    public void HideMIDINoteControls()
    {
        MinMIDINoteField.transform.parent.gameObject.SetActive(false);
        MaxMIDINoteField.transform.parent.gameObject.SetActive(false);
    }

    public void ShowFreqControls()
    {
        MinFreqField.transform.parent.gameObject.SetActive(true);
        MaxFreqField.transform.parent.gameObject.SetActive(true);
        NumFreqsField.transform.parent.gameObject.SetActive(true);
    }

    public void HideFreqControls()
    {
        MinFreqField.transform.parent.gameObject.SetActive(false);
        MaxFreqField.transform.parent.gameObject.SetActive(false);
        NumFreqsField.transform.parent.gameObject.SetActive(false);
    }

    private void UpdateMinMidiText()
    {
        // The frequency is formatted with one decimal place before the Hz suffix is appended.
        string freqString = Constants.MIDIToFreq(PlayerPreferences.sharedInstance.MIDILowNote).ToString("F1");
        MinMIDINoteDisplayText.text = "MIN MIDI NOTE: " + freqString + "Hz";
    }

    private void UpdateMaxMidiText()
    {
        string freqString = Constants.MIDIToFreq(PlayerPreferences.sharedInstance.MIDIHighNote).ToString("F1");
        MaxMIDINoteDisplayText.text = "MAX MIDI NOTE: " + freqString + "Hz";
    }
}
