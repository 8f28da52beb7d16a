/*
 * Room setup window. When enabled, it loads units, room width and depth, roof height and roof
 * state from preferences and the surface pool into its controls, then rebuilds four walls from the
 * pool. Width or depth edits move the walls, resize the roof and recentre the player. Unit toggles
 * write the distance-units preference, and roof toggles raise roofSetActive. OK stores the
 * dimensions and hides the window.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIWindow_RoomPanel : MonoBehaviour {
  [SerializeField] private IncDecFieldWide ceilingHeight;
  [SerializeField] private IncDecFieldWide roomWField;
  [SerializeField] private IncDecFieldWide roomDField;
  [SerializeField] private Toggle feetToggle;
  [SerializeField] private Toggle meterToggle;
  [SerializeField] private Toggle roofOnToggle;
  [SerializeField] private Toggle roofOffToggle;
  [SerializeField] private Button okButton;
  private Units currUnits;
  private float roofH;
  /// <summary>
  /// x is the width and y the depth on the floor plan, even though the preference holding it is
  /// named RoomDimsHxD.
  /// </summary>
  private Vector2 roomDims;
  Surface leftWall;
  Surface frontWall;
  Surface rightWall;

  Surface backWall;

  /// <summary>
  /// Floor-plan corners with the bottom-left at the origin; they are rebuilt from roomDims on every
  /// UpdateRoom.
  /// </summary>
  Vector2 bl_corner;
  Vector2 ul_corner;
  Vector2 ur_corner;
  Vector2 br_corner;

  void Start() {
    feetToggle.onValueChanged.AddListener(a => {OnFeetToggleChange(feetToggle);});
    meterToggle.onValueChanged.AddListener(a => {OnMeterToggleChange(meterToggle);});
    roofOnToggle.onValueChanged.AddListener(a => {OnRoofOnToggleChange(roofOnToggle);});
    roofOffToggle.onValueChanged.AddListener(a => {OnRoofOffToggleChange(roofOffToggle);});
    ceilingHeight.OnValueChanged.AddListener(OnRoofHeightChange);
    roomWField.OnValueChanged.AddListener(OnRoomWChange);
    roomDField.OnValueChanged.AddListener(OnRoomDChange);
    okButton.onClick.AddListener(OnOKPress);
  }

  /// <summary>
  /// In Unity, OnEnable runs before Start on the first activation, so the toggle and field
  /// listeners are not yet attached when these values are first set.
  /// </summary>
  private void OnEnable() {
    Debug.Log("Enabling Room Panel");
    currUnits = PlayerPreferences.sharedInstance.DistanceUnits;
    if (currUnits == Units.FEET) {
      meterToggle.isOn = false;
      feetToggle.isOn = true;
    } else if (currUnits == Units.METERS) {
      feetToggle.isOn = false;
      meterToggle.isOn = true;
    } else {
      Debug.LogError("Unrecognized unit type");
    }
    roomDims = PlayerPreferences.sharedInstance.RoomDimsHxD;
    // No notification here, so UpdateRoom isn't run before SetupNewRoom below fetches the walls.
    roomWField.SetValFromNumberNoNotify(roomDims.x);
    roomDField.SetValFromNumberNoNotify(roomDims.y);
    // roofH is read from the pool, since on the first open Start has not yet added the field's
    // listener that sets it.
    roofH = SurfacePool.sharedInstance.GetRoofHeight();
    // This call notifies; once listeners exist, it writes the clamped height back through
    // OnRoofHeightChange.
    ceilingHeight.SetValFromNumber(roofH);
    if (SurfacePool.sharedInstance.IsRoofOn()) {
      roofOffToggle.isOn = false;
      roofOnToggle.isOn = true;
    } else {
      roofOnToggle.isOn = false;
      roofOffToggle.isOn = true;
    }
    SetupNewRoom();
  }

  // When we change the dimensions of the room we must
  // delete all the old surfaces and create new
  // ones in their place.
  public void SetupNewRoom() {
    // Everything is cleared first, then four surfaces are taken from the pool, shown and named.
    GlobalEventManager.deleteEverything?.Invoke();
    leftWall = SurfacePool.sharedInstance.GetPooledObject();
    leftWall.gameObject.SetActive(true);
    leftWall.SetSurfaceName("Left Wall");
    frontWall = SurfacePool.sharedInstance.GetPooledObject();
    frontWall.gameObject.SetActive(true);
    frontWall.SetSurfaceName("Front Wall");
    rightWall = SurfacePool.sharedInstance.GetPooledObject();
    rightWall.gameObject.SetActive(true);
    rightWall.SetSurfaceName("Right Wall");
    backWall = SurfacePool.sharedInstance.GetPooledObject();
    backWall.gameObject.SetActive(true);
    backWall.SetSurfaceName("Back Wall");
    UpdateRoom();
  }

  public void OnRoomWChange(float newW) {
    roomDims.x = newW;
    UpdateRoom();
  }
  public void OnRoomDChange(float newD) {
    roomDims.y = newD;
    UpdateRoom();
  }

  /// <summary>
  /// For example, with roomDims (6, 4) the corners are (0,0), (0,4), (6,4) and (6,0); the roof is
  /// centred at (3, 2) with size 6 by 4, and the player is placed at (3, 2). The walls must already
  /// exist, so SetupNewRoom must have run first.
  /// </summary>
  public void UpdateRoom() {
    bl_corner = new Vector2(0f, 0f);
    ul_corner = new Vector2(0f, roomDims.y);
    ur_corner = new Vector2(roomDims.x, roomDims.y);
    br_corner = new Vector2(roomDims.x, 0f);
    leftWall.UpdateRotationFromStartAndEnd(bl_corner, ul_corner);
    frontWall.UpdateRotationFromStartAndEnd(ul_corner, ur_corner);
    rightWall.UpdateRotationFromStartAndEnd(ur_corner, br_corner);
    backWall.UpdateRotationFromStartAndEnd(bl_corner, br_corner);
    SurfacePool.sharedInstance.AdjustRoofDims(roomDims / 2f, roofH, roomDims.x, roomDims.y);
    PlayerPreferences.sharedInstance.SetPlayerPositionV2(roomDims / 2f);
  }
  public void OnFeetToggleChange(Toggle feetToggle) {
    // Only the toggle turning on acts; the off event from the other toggle is ignored.
    if (feetToggle.isOn) {
      if (PlayerPreferences.sharedInstance.DistanceUnits != Units.FEET) {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.FEET;
      }
    }
  }
  public void OnMeterToggleChange(Toggle meterToggle) {
    if (meterToggle.isOn) {
      if (PlayerPreferences.sharedInstance.DistanceUnits != Units.METERS) {
        PlayerPreferences.sharedInstance.DistanceUnits = Units.METERS;
      }
    }
  }

  // Is called when we toggle the selection of roof on.
  public void OnRoofOnToggleChange(Toggle roofOnToggle) {
    if (roofOnToggle.isOn) {
      GlobalEventManager.roofSetActive?.Invoke(true);
    }
  }

  // Is called when we toggle the selection of roof off.
  public void OnRoofOffToggleChange(Toggle roofOffToggle) {
    if (roofOffToggle.isOn) {
      GlobalEventManager.roofSetActive?.Invoke(false);
    }
  }

  // Setting new Roof height.
  public void OnRoofHeightChange(float newHeight) {
    // Cached so the next UpdateRoom passes the same height to AdjustRoofDims.
    roofH = newHeight;
    SurfacePool.sharedInstance.SetRoofHeight(newHeight);
  }

  public void OnOKPress() {
    // Width and depth reach preferences only here; until then, edits are held in roomDims.
    PlayerPreferences.sharedInstance.RoomDimsHxD = roomDims;

    GlobalEventManager.setPlayerToolToSelect?.Invoke();
    this.gameObject.SetActive(false);
  }
}
