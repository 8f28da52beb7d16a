/*
 * Unity panel for editing one wall surface's name, start and end points and height. Awake wires
 * the fields and buttons to handlers once. OnEnable reloads the fields each time the panel opens,
 * so SetReferencedSurface must be called before the panel is activated. Each edit goes straight to
 * the surface, and point edits rebuild the rotation from both cached points.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WallPanel : MonoBehaviour
{
    Wall wallReferenced;

    
    [Header("Important Shit")]
    public float inc_dec_amt;
    public string float_precision;
    
    [Header("ScriptReferences")]
    [SerializeField] private TMP_InputField wallNameField;
    [SerializeField] private IncDecFieldSimple startXPField;
    [SerializeField] private IncDecFieldSimple startYPField;
    [SerializeField] private IncDecFieldSimple endXPField;
    [SerializeField] private IncDecFieldSimple endYPField;
    [SerializeField] private IncDecFieldSimple wallHPField;

    [SerializeField] private Button deleteButton;
    [SerializeField] private Button okButton;
    [SerializeField] private Button closeButton;

    private Surface surfaceReferenced;
    
    /// <summary>
    /// Cached so that editing one point still passes the other point's last value; UpdateEntry
    /// fills both from the surface.
    /// </summary>
    private Vector2 startPoint;
    private Vector2 endPoint;
    private void Awake()
    {
        // The edited string is ignored; the handler reads wallNameField.text itself.
        wallNameField.onEndEdit.AddListener(a =>
        {
            OnWallNameFieldEndEdit(wallNameField);
        });
        
        
        startXPField.OnValueChanged   .AddListener(OnStartPointChanged);
        startYPField.OnValueChanged   .AddListener(OnStartPointChanged);
        endXPField.OnValueChanged     .AddListener(OnEndPointChanged);
        endYPField.OnValueChanged     .AddListener(OnEndPointChanged);

        wallHPField.OnValueChanged    .AddListener(OnHeightChanged);
       

        deleteButton.onClick.AddListener(OnDeleteWallButtonPress);

        closeButton.onClick.AddListener(OnCloseWindow);
        // OK shares the close handler, because edits were already applied as they were made.
        okButton.onClick.AddListener(OnCloseWindow);

    }


    /// <summary>
    /// Runs on every activation, so a reopened panel shows the surface set most recently.
    /// </summary>
    public void OnEnable()
    {
        UpdateEntry();
    }

    public void OnDeleteWallButtonPress()
    {
        // Only raises the event with the wall number; this method neither closes the panel nor
        // clears the reference.
        GlobalEventManager.onTriggerWallDeleteFromUIDelegate?.Invoke(surfaceReferenced.GetWallNum());
    }

    public void SetReferencedSurface(Surface surfaceToRef)
    {
        surfaceReferenced = surfaceToRef;
    }
    
    public void OnWallNameFieldEndEdit(TMP_InputField nameField)
    {
        if (surfaceReferenced != null)
        {
            surfaceReferenced.SetSurfaceName(wallNameField.text);
        }
    }

    public void OnStartPointChanged(float unused)
    {
        startPoint = new Vector2(startXPField.GetVal(), startYPField.GetVal());
        // For example, with endPoint (5,0), changing start X to 2 and start Y to 1 sends (2,1) and
        // (5,0).
        surfaceReferenced.UpdateRotationFromStartAndEnd(startPoint,endPoint);
    }
    
    public void OnEndPointChanged(float unused)
    {
        endPoint = new Vector2(endXPField.GetVal(),endYPField.GetVal());
        surfaceReferenced.UpdateRotationFromStartAndEnd(startPoint,endPoint);
    }

    public void OnHeightChanged(float unused)
    {
        surfaceReferenced.AdjustWallHeight(wallHPField.GetVal(), true);
    }
    
    public void UpdateEntry()
    {
        if (surfaceReferenced != null)
        {
            wallNameField.text = surfaceReferenced.GetSurfaceName();
            startPoint = surfaceReferenced.CalculateStartPoint();
            endPoint = surfaceReferenced.CalculateEndPoint();

            // The point fields use the NoNotify setters, so loading them does not call
            // OnStartPointChanged or OnEndPointChanged.
            startXPField.SetValFromNumberNoNotify(startPoint.x);
            startYPField.SetValFromNumberNoNotify(startPoint.y);
            endXPField.SetValFromNumberNoNotify(endPoint.x);
            endYPField.SetValFromNumberNoNotify(endPoint.y);
            wallHPField.SetValFromNumber(surfaceReferenced.GetHeight());
        }
        else
        {
            Debug.LogError("Trying to update the wall panel with no referenced wall.  You should not be seeing this message unless there is a bug");
        }
    }

    public void OnCloseWindow()
    {
        GlobalEventManager.onSpeakerWallEditMenuClose?.Invoke();
        // Deactivating after the event means the next OnEnable reloads the fields.
        gameObject.SetActive(false);
    }
}
