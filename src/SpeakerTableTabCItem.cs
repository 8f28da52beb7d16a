/*
 * Keeps one row of wall table tab C in step with one Surface. The wall is shown as a 2D start
 * point, a 2D end point and a height. SetReferencedSurface binds the wall, and UpdateEntry copies
 * its name, computed end points and height into the fields while also storing the points in
 * startPoint and endPoint. Editing either coordinate of one end rebuilds only that end. Both
 * stored ends are then passed to the surface, so UpdateEntry must run before any point edit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerTableTabCItem : MonoBehaviour
{
    [Header("Important Shit")]
    public float inc_dec_amt = 0f;
    public string float_precision;

    [Header ("ScriptReferences")]
    [SerializeField] private TMP_InputField wallNameField;

    private Surface surfaceReferenced;
    [SerializeField] private IncDecFieldSimple startXPField;
    [SerializeField] private IncDecFieldSimple startYPField;
    [SerializeField] private IncDecFieldSimple endXPField;
    [SerializeField] private IncDecFieldSimple endYPField;
    [SerializeField] private IncDecFieldSimple wallHPField;
    [SerializeField] private Button deleteButton;

    /// <summary>
    /// Cached end points shared by both point handlers. Until UpdateEntry fills them, each is (0,
    /// 0).
    /// </summary>
    private Vector2 startPoint;
    private Vector2 endPoint;

    private void Awake()
    {
        // wall name listener
        wallNameField.onEndEdit.AddListener(a => OnWallNameFieldEndEdit(wallNameField));

        // Inc Dec points and height listeners
        startXPField.OnValueChanged.AddListener(OnStartPointChanged);
        startYPField.OnValueChanged.AddListener(OnStartPointChanged);
        endXPField.OnValueChanged.AddListener(OnEndPointChanged);
        endYPField.OnValueChanged.AddListener(OnEndPointChanged);
        wallHPField.OnValueChanged.AddListener(OnHeightChanged);

        deleteButton.onClick.AddListener(OnDeleteWallButtonPress);
    }

    public void OnDeleteWallButtonPress()
    {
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

    /// <summary>
    /// Only the start point is read back from its fields; the end point is the cached one. For
    /// example, start fields (2, 0) with a cached end of (5, 4) pass (2, 0) and (5, 4).
    /// </summary>
    public void OnStartPointChanged(float unused)
    {
        startPoint = new Vector2(startXPField.GetVal(), startYPField.GetVal());
        surfaceReferenced.UpdateRotationFromStartAndEnd(startPoint, endPoint);
    }

    public void OnEndPointChanged(float unused)
    {
        endPoint = new Vector2(endXPField.GetVal(), endYPField.GetVal());
        surfaceReferenced.UpdateRotationFromStartAndEnd(startPoint, endPoint);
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

            // Both cached points are assigned before any field is set, so a point handler fired by
            // a field sees both current ends.
            startPoint = surfaceReferenced.CalculateStartPoint();
            endPoint = surfaceReferenced.CalculateEndPoint();

            // The four point fields use the NoNotify setter, while the height field below uses
            // SetValFromNumber.
            startXPField.SetValFromNumberNoNotify(startPoint.x);
            startYPField.SetValFromNumberNoNotify(startPoint.y);
            endXPField.SetValFromNumberNoNotify(endPoint.x);
            endYPField.SetValFromNumberNoNotify(endPoint.y);
            wallHPField.SetValFromNumber(surfaceReferenced.GetHeight());

        }
        else  
        {
            Debug.LogError("Trying to update a Table C entry with no referenced wall.  You should not be seeing this message unless there is a bug");
        }
    }
}
