/*
 * Keeps one row of speaker table tab A in step with one PointSource. SetReferencedSpeaker binds
 * the speaker and passes its number to the model dropdown; UpdateEntry then copies the speaker's
 * name, model and position into the row. Going the other way, finishing a name edit renames the
 * speaker, any of the three position fields moves its GameObject, and the delete button raises the
 * global delete event with the speaker's number.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerTableTabAItem : MonoBehaviour
{
    [Header("Important Shit")]
    public float inc_dec_amt = 0.0f;
    public string float_precision;


    [Header ("ScriptReferences")]
    [SerializeField] private SpeakerSelectDropdown speakerSelectDropdown;
    [SerializeField] private TMP_InputField speakerNameField;


    /// <summary>
    /// Stays null until SetReferencedSpeaker is called; the name, position and refresh methods do
    /// nothing to it while it is null.
    /// </summary>
    private PointSource speakerReferenced;
    [SerializeField] private IncDecFieldSimple speakerXPos;
    [SerializeField] private IncDecFieldSimple speakerYPos;
    [SerializeField] private IncDecFieldSimple speakerZPos;
    [SerializeField] private Button deleteButton;

    private void Awake()
    {
        speakerNameField.onEndEdit.AddListener(a => OnSpeakerNameFieldEndEdit(speakerNameField));

        speakerXPos.OnValueChanged.AddListener(UpdateSpeakerPos);
        speakerYPos.OnValueChanged.AddListener(UpdateSpeakerPos);
        speakerZPos.OnValueChanged.AddListener(UpdateSpeakerPos);

        deleteButton.onClick.AddListener(OnDeleteSpeakerButtonPress);
    }

    public void OnDeleteSpeakerButtonPress()
    {
        GlobalEventManager.onTriggerSpeakerDeleteFromUIDelegate?.Invoke(speakerReferenced.GetSpeakerNum());
    }


    public void OnSpeakerNameFieldEndEdit(TMP_InputField nameField)
    {
        OnSpeakerNameChange();
    }

    public void OnSpeakerNameChange()
    {
        if (speakerReferenced != null)
        {
            speakerReferenced.OnNameChange(speakerNameField.text);
        }
    }

    public void SetReferencedSpeaker(PointSource newSpeaker)
    {
        speakerReferenced = newSpeaker;
        // The dropdown is given the speaker number so that a model chosen there is applied to this
        // speaker.
        speakerSelectDropdown.SetSpeakerToChange(speakerReferenced.GetSpeakerNum());
    }

    // "unsused" will eventually refer to the location we're updating
    public void UpdateSpeakerPos(float unused)
    {
        // The fields use Y as the floor axis and Z as height, while Unity uses y for height, so
        // the vector is built as (X, Z, Y). For example, fields X=1, Y=3, Z=2 put the speaker at
        // (1, 2, 3).
        if (speakerReferenced != null) 
        {        
            // Updates the virtual speaker and then updates the speaker itself
            Vector3 newGhostPos = new Vector3(speakerXPos.GetVal(), speakerZPos.GetVal(), speakerYPos.GetVal());
            speakerReferenced.gameObject.transform.position = newGhostPos;
        }
    }

    public void UpdateEntry() 
    {
        if (speakerReferenced != null) 
        {
            speakerNameField.text = speakerReferenced.speakerName;

            speakerSelectDropdown.UpdateUINoNotify(speakerReferenced.GetSpeakerModel());


            Vector3 speakerPos = speakerReferenced.gameObject.transform.position;
            // This is the reverse of the mapping in UpdateSpeakerPos: world z fills the Y field
            // and world y fills the Z field.
            speakerXPos.SetValFromNumber(speakerPos.x);
            speakerYPos.SetValFromNumber(speakerPos.z);
            speakerZPos.SetValFromNumber(speakerPos.y);
        }
        else 
        {
            // This is reached when UpdateEntry runs before SetReferencedSpeaker.
            Debug.LogError("Trying to update a Table A entry with no referenced sepaker.  You should not be seeing this message unless there is a bug");
        }
    }
}
