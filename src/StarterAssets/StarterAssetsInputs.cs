using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

#if ENABLE_INPUT_SYSTEM
using UnityEngine.InputSystem;
#endif
namespace StarterAssets
{
	public class StarterAssetsInputs : MonoBehaviour
	{
		[SerializeField] private PlayerPreferences playerPreferences = null;

		[Header("Mouse Cursor Settings")]
		public bool cursorLocked = true;
		public bool cursorInputForLook = true;

		[Header("Pools")]
		[SerializeField] private SourcePool sourcePool = null;
		[SerializeField] private SurfacePool surfacePool = null;
		private Surface floor = null;

		[Header("Speaker Settings")]
		public Image reticle;
		private RaycastHit hitData;
		private RaycastHit hitData2;
		private string hitTag = null;
		[SerializeField] private GameObject playerCam;
		[SerializeField] private AudioCalculations audioCalcs = null;

		[Header("Renderer Stuff")]
		public Material toDeleteMaterial;
		[SerializeField] private GhostItems ghostItems;

		// Tool Stuff
		private GameObject objectToPlace;

		[Header("UI Stuff")]
		[SerializeField] private UIManager uiMan = null;
		[SerializeField] private GameObject startScreen = null;
		[Header("Pools")]
		[SerializeField] private Toggle selectButton = null;

		[Header("Character Input Values")]
		public Vector2 move;
		public Vector2 look;
		public bool jump;
		public bool sprint;
		public GameObject mobileControls;
		public PlayerInput playerInput = null;

		[Header("Movement Settings")]
		public bool analogMovement;

		/// <summary>
		///  Data
		/// </summary>
		private Material savedMaterial;
		private GameObject toDelete;
		private GameObject selectedObject = null;
		private Material selectedObjectMaterial = null;
		private Vector3 selectedObjectOriginalPosition;

		private int selectedID = -1;

		private PlayerMode playerMode = PlayerMode.PLAY_MODE;
		private PlayerTool selectedTool = PlayerTool.PT_SELECT;
		private PointSource selectedSub = null;
		private Surface selectedSurface = null;

		// Update is called once per frame
		void Update()
		{
			if (playerMode == PlayerMode.PLAY_MODE)
			{
				switch (selectedTool)
				{
					case PlayerTool.PT_MOVE:
						if ( selectedObject != null)
						{
							if (selectedObject.tag == "Source")
							{
								AdjustSubPosition(selectedObject.GetComponent<PointSource>());
							}
							if (selectedObject.tag == "Surface")
							{
								AdjustWallPosition(selectedObject.GetComponent<Surface>());
							}
						}
						break;
					case PlayerTool.PT_BUILD_SUB:
						AdjustSubPosition(ghostItems.ghostSub);
						break;
					case PlayerTool.PT_BUILD_WALL:
						AdjustWallPosition(ghostItems.ghostWall);
						break;
					case PlayerTool.PT_MOVING_SUB:
						if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hitData, 100f))
						{
							AdjustSubPosition(selectedSub);
						}
						break;
					case PlayerTool.PT_MOVING_WALL:
						if (Physics.Raycast(playerCam.transform.position, playerCam.transform.forward, out hitData, 100f))
						{
						    AdjustWallPosition(selectedSurface);
						}
						break;
				}
			}
		}

		void Start()
		{
			SetPlayerMode(DefaultSettings.sharedInstance.defaultPlayerMode);
			startScreen.SetActive(true);
			GlobalEventManager.onSpeakerWallEditMenuClose += OnCloseWallOrSpeakerEditMenu;

			GlobalEventManager.setPlayerToolToSelect += SetPlayerToolToSelect;
			GlobalEventManager.setPlayerToolToMove += SetPlayerToolToMove;
			GlobalEventManager.setPlayerModeToBuildSub += SetPlayerToolToBuildSub;
			GlobalEventManager.setPlayerModeToBuildWall += SetPlayerToolToBuildWall;
			GlobalEventManager.setPlayerToolToDelete += SetPlayerToolToDelete;
			GlobalEventManager.setPlayerToolToMute += SetPlayerToolToMute;
			GlobalEventManager.setPlayerModeToEditTable += SetPlayerModeToEditTable;

			mobileControls.SetActive(false);
		}

		public void LockMouse()
		{
			Cursor.lockState = CursorLockMode.Locked;
		}

		public void UnlockMouse()
		{
			Cursor.lockState = CursorLockMode.None;
		}

        public void OnMove(InputValue value)
        {
            MoveInput(value.Get<Vector2>());
        }

        public void OnLook(InputValue value)
        {
            if(cursorInputForLook)
            {
                LookInput(value.Get<Vector2>());
            }
        }

        public void OnJump(InputValue value)
        {
            JumpInput(value.isPressed);
        }

        public void OnSprint(InputValue value)
        {
            SprintInput(value.isPressed);
        }

        public void OnPlaceSub(InputValue value)
        {
            PlaceSub();
        }

        public void OnPlaceWall(InputValue value)
        {
            PlaceSurface();
        }

        public void OnDelete(InputValue value)
        {
            DeleteItem();
        }

		public void OnReleaseMouse()
		{
			if(Cursor.lockState == CursorLockMode.Locked)
			{
				Cursor.lockState = CursorLockMode.None;
			}
			else
			{
				Cursor.lockState = CursorLockMode.Locked;
			}
			
		}


		public void OnFire()
		{
			FireFunction();
		}

		public void OnEscape()
		{
			switch(playerMode)
			{
				case PlayerMode.PLAY_MODE:
					if (selectedTool == PlayerTool.PT_SELECT)
					{
						SetPlayerMode(PlayerMode.UI_MODE);
					}
					else
					{
						CleanupOldTool(selectedTool);
						SetPlayerTool(PlayerTool.PT_SELECT);
						selectButton.isOn = true;
					}
					break;
				case PlayerMode.UI_MODE:
					uiMan.HideAllScreen();
					GlobalEventManager.hideSettingsWindow?.Invoke();
					SetPlayerMode(PlayerMode.PLAY_MODE);
					SetPlayerTool(PlayerTool.PT_SELECT);
					selectButton.isOn = true;
					break;
				case PlayerMode.EDIT_TABLE_MODE:
					uiMan.HideAllScreen();
					SetPlayerMode(PlayerMode.PLAY_MODE);
					SetPlayerTool(PlayerTool.PT_SELECT);
					selectButton.isOn = true;
					break;
				case PlayerMode.EDIT_SUB_MODE:
				case PlayerMode.EDIT_WALL_MODE:
					break;
			}
		}

		private void SetCursorState(bool newState)
		{
			Cursor.lockState = newState ? CursorLockMode.Locked : CursorLockMode.None;
		}


		public void MoveInput(Vector2 newMoveDirection)
		{
			move = newMoveDirection;
		} 

		public void LookInput(Vector2 newLookDirection)
		{
			look = newLookDirection;
		}

		public void JumpInput(bool newJumpState)
		{
			jump = newJumpState;
		}

		public void SprintInput(bool newSprintState)
		{
			sprint = newSprintState;
		}

        public PlayerMode GetPlayerMode()
		{
			return playerMode;
		}

		public void DeleteItem()
		{
			if(Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
			{
				hitTag = hitData.transform.gameObject.tag;
				Debug.Log("Selecting " + hitData.transform.gameObject.name);
				if (hitTag == "Source" || hitTag == "Surface")
				{
					if (toDelete == null)
					{
						toDelete = hitData.transform.gameObject;
						savedMaterial = toDelete.GetComponent<Renderer>().material;
						toDelete.GetComponent<Renderer>().material = toDeleteMaterial;
					}
					else if (toDelete == hitData.transform.gameObject)
					{
						Debug.Log("Deleting " + hitData.transform.gameObject.name);
						hitData.transform.gameObject.SetActive(false);
					}
					else
					{
						toDelete.GetComponent<Renderer>().material = savedMaterial;
						toDelete = hitData.transform.gameObject;
						savedMaterial = toDelete.GetComponent<Renderer>().material;
						toDelete.GetComponent<Renderer>().material = toDeleteMaterial;
					}
				}
				else
				{
					if (toDelete != null)
					{
						toDelete.GetComponent<Renderer>().material = savedMaterial;
						toDelete = null;
					}
				}
			}
			else
			{
				if (toDelete != null)
				{
					toDelete.GetComponent<Renderer>().material = savedMaterial;
					toDelete = null;
				}
			}
		}

		public void PlaceSurface()
		{
			Surface objectToPlace = surfacePool.GetPooledObject();
			AdjustWallPosition(objectToPlace, true);
		}

		public void PlaceSub()
		{
			if(Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
			{
				hitTag = hitData.transform.gameObject.tag;
				PointSource objectToPlace = sourcePool.GetPooledObject();
				if (objectToPlace == null)
				{
					Debug.LogError("Trying to place too many subs, allocate more for more XTREME Bass");
					return;
				}
				if (ghostItems.ghostSub.gameObject.activeSelf)
				{
					objectToPlace.OnPlace(); // Turns on all Audio Stuff for other objects, as there is a waterfall problem when placing that doesn't produce sound.
					objectToPlace.gameObject.transform.position = ghostItems.ghostSub.transform.position;
					objectToPlace.gameObject.transform.rotation = ghostItems.ghostSub.transform.rotation;
					// Fetch Mesh and Speaker Data from Pool
					objectToPlace.SetMesh(ghostItems.ghostSub.GetMesh());
					objectToPlace.SetSpeakerModel(ghostItems.ghostSub.GetSpeakerModel());
					objectToPlace.SetSubMode(ghostItems.ghostSub.GetSubMode());
				}
				else
				{
					AdjustSubPosition(objectToPlace, true);
				}
			}
		}

		public void FireFunction()
		{
			if (playerMode == PlayerMode.PLAY_MODE)
			{
				switch (selectedTool)
				{
					case PlayerTool.PT_SELECT:
						if (Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
						{
							hitTag = hitData.transform.gameObject.tag;
							if (hitTag == "Source")
							{
								selectedSub = hitData.transform.GetComponent<PointSource>();
								Debug.Log("Selected Sub " + selectedSub.speakerName);
								uiMan.EnableSpeakerPanel(selectedSub);
								SetPlayerModeToUI();
							}
							else if (hitTag == "Surface")
							{
								Surface selectedSurface = hitData.transform.GetComponent<Surface>();
								Debug.Log("Selected Wall " + selectedSurface.surfaceName);
								uiMan.EnableWallPanel(selectedSurface);
								SetPlayerModeToUI();
							}
						}
						else
						{
							Debug.Log("Nothing Selected!");
						}
						break;
					case PlayerTool.PT_MOVE:
						if (selectedObject == null)
						{
							if (Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
							{
								hitTag = hitData.transform.gameObject.tag;
								if (hitTag == "Source" || hitTag == "Surface")
								{
									RegisterSelectedObject(hitData.transform.gameObject);
								}
							}
						}
						else
							{
								UnregisterSelectedObject();
							}
						break;
					case PlayerTool.PT_DELETE:
						DeleteItem();
						break;
					case PlayerTool.PT_BUILD_SUB:
						PlaceSub();
						break;
					case PlayerTool.PT_BUILD_WALL:
						PlaceSurface();
						break;
					case PlayerTool.PT_MOVING_SUB:
						SetPlayerTool(PlayerTool.PT_MOVE);
						break;
					case PlayerTool.PT_MOVING_WALL:
						SetPlayerTool(PlayerTool.PT_MOVE);
						break;
					case PlayerTool.PT_MUTE:
						if (Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
							{
								hitTag = hitData.transform.gameObject.tag;
								if (hitTag == "Source")
								{
									selectedSub = hitData.transform.GetComponent<PointSource>();
									selectedSub.ToggleMute();
									selectedSub.MaterialMatchMuteState();
								}
							}
						break;
					default:
						Debug.Log("No fire action for state!");
						break;
				}
			}	
		}

		private void RegisterSelectedObject(GameObject objectToRegister)
		{
			selectedObject = objectToRegister;
			selectedObjectOriginalPosition = selectedObject.transform.position;
			selectedObjectMaterial = selectedObject.GetComponent<Renderer>().material;
			selectedObject.GetComponent<Renderer>().material = toDeleteMaterial;
			selectedObject.layer = LayerMask.NameToLayer("Ignore Raycast");
			selectedID = objectToRegister.GetInstanceID();
		}

		private void UnregisterSelectedObject()
		{
			if (selectedObject != null)
			{
				selectedObject.GetComponent<Renderer>().material = selectedObjectMaterial;
				selectedObject.layer = LayerMask.NameToLayer("Default");
				selectedObject = null;
				selectedID = -1;
			}
		}

		public void SetPlayerMode(PlayerMode newPlayerMode)
		{
			switch(newPlayerMode)
			{
				case PlayerMode.PLAY_MODE:
					reticle.enabled = true;
					playerInput.SwitchCurrentActionMap("Player");
					LockMouse();
					break;
				case PlayerMode.UI_MODE:
					playerInput.SwitchCurrentActionMap("UIMap");
					UnlockMouse();
					reticle.enabled = false;
					break;
				case PlayerMode.EDIT_TABLE_MODE:
					reticle.enabled = false;
					UnlockMouse();
					playerInput.SwitchCurrentActionMap("UIMap");
					break;
				default:
					Debug.LogError("Unrecognized State: " + newPlayerMode.ToString());
					break;
			}
			playerMode = newPlayerMode;
		}

		private void CleanupOldTool(PlayerTool oldPlayerTool)
		{
			switch(oldPlayerTool)
			{
				case PlayerTool.PT_MOVE:
					UnregisterSelectedObject();
					break;
				case PlayerTool.PT_MOVING_SUB:
					UnregisterSelectedObject();
					break;
				case PlayerTool.PT_MOVING_WALL:
					UnregisterSelectedObject();
					break;
				case PlayerTool.PT_BUILD_SUB:
					ghostItems.ghostSub.gameObject.SetActive(false);
					break;
				case PlayerTool.PT_BUILD_WALL:
					ghostItems.ghostWall.gameObject.SetActive(false);
					break;
				case PlayerTool.PT_MUTE:
					UnregisterSelectedObject();
					for (int i = 0; i < sourcePool.amountToPool; i++)
					{
						sourcePool.pooledObjects[i].SetToDefaultMaterial();
					}
					break;
				case PlayerTool.PT_DELETE:
					if (toDelete != null)
					{
						toDelete.GetComponent<Renderer>().material = savedMaterial;
						toDelete = null;
					}
					break;
				default:
					Debug.Log("Nothing to cleanup for " + oldPlayerTool.ToString());
					break;
			}
		}

		public void SetupNewTool(PlayerTool newPlayerTool)
		{
			switch(newPlayerTool)
			{
				case PlayerTool.PT_BUILD_SUB:
					ghostItems.ghostSub.gameObject.SetActive(true);
					SourcePool.sharedInstance.ghostSub.UpdateBoxDims();
					break;
				case PlayerTool.PT_BUILD_WALL:
					ghostItems.ghostWall.gameObject.SetActive(true);
					break;
				case PlayerTool.PT_MUTE:
					for (int i = 0; i < sourcePool.amountToPool; i++)
					{
						sourcePool.pooledObjects[i].MaterialMatchMuteState();
					}
					break;
			}
		}

		public void SetPlayerTool(PlayerTool newPlayerTool)
		{
			if (selectedTool == newPlayerTool)
			{
				return;
			}

			CleanupOldTool(selectedTool);
			SetupNewTool(newPlayerTool);
			selectedTool = newPlayerTool;
		}
		
		public PlayerTool GetPlayerTool()
		{
			return selectedTool;
		}

		private void AdjustSubPosition(PointSource subToMove, bool setActiveOnMove = false)
		{
			if(Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
			{
				hitTag = hitData.transform.gameObject.tag;
				if (hitTag == "Floor")
				{
					subToMove.SetSubMode(SubMode.GroundStack);
					subToMove.gameObject.transform.position = this.hitData.point;
					if (PlayerPreferences.sharedInstance.RotateSubOnPlacement)
					{
						subToMove.gameObject.transform.rotation = this.transform.localRotation * sourcePool.objectToPool.gameObject.transform.rotation;
					}
					else
					{
						subToMove.gameObject.transform.rotation = sourcePool.objectToPool.gameObject.transform.rotation;
					}
					if (setActiveOnMove)
					{
						subToMove.OnPlace();
					}
				}
				else if (hitTag == "Roof")
				{
					subToMove.SetSubMode(SubMode.Flown);
					subToMove.gameObject.transform.position = this.hitData.point - new Vector3(0f, subToMove.GetBoxH(), 0);
					if (PlayerPreferences.sharedInstance.RotateSubOnPlacement)
					{
						subToMove.gameObject.transform.rotation = this.transform.localRotation * sourcePool.objectToPool.gameObject.transform.rotation;
					}
					else
					{
						subToMove.gameObject.transform.rotation = sourcePool.objectToPool.gameObject.transform.rotation;
					}
					if (setActiveOnMove)
					{
						subToMove.OnPlace();
					}
				}
				else if (hitTag == "Surface")
				{
					subToMove.SetSubMode(SubMode.GroundStack);
					subToMove.gameObject.transform.position = this.hitData.point;
					subToMove.gameObject.transform.rotation = sourcePool.objectToPool.gameObject.transform.rotation * hitData.transform.rotation;
					Vector3 origPos = subToMove.gameObject.transform.position;
					subToMove.gameObject.transform.position = this.hitData.point;
					subToMove.FixPosition(Mathf.Sign(Vector3.Dot(this.hitData.transform.forward, playerCam.transform.forward)));
					
					if (setActiveOnMove)
					{
						subToMove.OnPlace();
					}
				}
				else if (hitTag == "Source")
				{
					SubMode subMode = hitData.transform.gameObject.GetComponent<PointSource>().GetSubMode();
					float height = subToMove.GetBoxH();
					float ht = hitData.transform.gameObject.GetComponent<MeshRenderer>().bounds.size.y;
					subToMove.gameObject.transform.rotation = hitData.transform.gameObject.transform.rotation;
					if (subMode == SubMode.GroundStack)
					{
						subToMove.gameObject.transform.position = hitData.transform.gameObject.transform.position + new Vector3(0f, height + ht, 0f);
					}
					else if (subMode == SubMode.Flown)
					{
						subToMove.gameObject.transform.position = hitData.transform.gameObject.transform.position - new Vector3(0f, height + ht, 0f);
					}
					else
					{
						Debug.Log("Not sure where to place the sub!!!");
					}

					Vector3 top = subToMove.gameObject.transform.position + new Vector3(0f, height,  0f);
					Vector3 bottom = subToMove.gameObject.transform.position + new Vector3(0f, -height,  0f);
					// A collider met again means there is no room between a stack and a flown sub.
					HashSet<Collider> stacked = new HashSet<Collider> { hitData.collider };
					while (Physics.Linecast(bottom, top, out hitData2, ~(1<<2), QueryTriggerInteraction.Collide) && stacked.Add(hitData2.collider))
					{
						Debug.Log(hitData2.transform.gameObject.tag);
						if (hitData2.transform.gameObject.tag != "Source")
						{
							break;
						}
						ht = hitData2.transform.gameObject.GetComponent<MeshRenderer>().bounds.size.y;
						subMode = hitData2.transform.gameObject.GetComponent<PointSource>().GetSubMode();

						if (subMode == SubMode.GroundStack)
						{
							subToMove.gameObject.transform.position = hitData2.transform.gameObject.transform.position + new Vector3(0f, height + ht, 0f);
						}
						else if (subMode == SubMode.Flown)
						{
							subToMove.gameObject.transform.position = hitData2.transform.gameObject.transform.position - new Vector3(0f, height + ht, 0f);
						}
						else
						{
							Debug.Log("Not sure where to place the sub!!!");
							break;
						}
						top = subToMove.gameObject.transform.position + new Vector3(0f, height,  0f);
						bottom = subToMove.gameObject.transform.position + new Vector3(0f, -height,  0f);
					}

					subToMove.SetSubMode(subMode);
					if (setActiveOnMove)
					{
						subToMove.OnPlace();
					}
				}
			}
		}

		private void AdjustWallPosition(Surface wallToMove, bool setActiveOnMove = false)
		{
			if(Physics.Raycast(playerCam.transform.position,  playerCam.transform.forward, out hitData, 100f))
			{
				hitTag = hitData.transform.gameObject.tag;
				Vector3 adjustedPosition = new Vector3(hitData.point.x, 0f, hitData.point.z);
				if (hitTag == "Surface")
				{
					if (setActiveOnMove)
					{
						wallToMove.gameObject.SetActive(true);
					}
					wallToMove.gameObject.transform.position = adjustedPosition;
					wallToMove.gameObject.transform.rotation = hitData.transform.localRotation * Quaternion.Euler(new Vector3(0, 90, 0));
					wallToMove.AdjustWallHeight(wallToMove.gameObject.transform.localScale.y, false);
				}
				else if (hitTag == "Floor")
				{
					if (setActiveOnMove)
					{
						wallToMove.gameObject.SetActive(true);
					}
					wallToMove.gameObject.transform.position = adjustedPosition;
					wallToMove.gameObject.transform.rotation = this.transform.localRotation;
					wallToMove.AdjustWallHeight(wallToMove.gameObject.transform.localScale.y, false);
				}
			}
		}

		public void ActivateMoveTool()
		{
			SetPlayerTool(PlayerTool.PT_MOVE);
			SetPlayerMode(PlayerMode.PLAY_MODE);
		}

		// UI Event Delegate Functions
		public void SetPlayerModeToUI()
		{
			SetPlayerMode(PlayerMode.UI_MODE);
		}

		public void SetPlayerModeToPlay()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
		}

		public void SetPlayerModeToEditTable()
		{
			SetPlayerMode(PlayerMode.EDIT_TABLE_MODE);
		}

		public void SetPlayerToolToSelect()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_SELECT);
			GlobalEventManager.hideSettingsWindow?.Invoke();
		}

		public void SetPlayerToolToMove()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_MOVE);
		}

		public void SetPlayerToolToMute()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_MUTE);
		}

		public void SetPlayerToolToBuildSub()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_BUILD_SUB);
		}

		public void SetPlayerToolToBuildWall()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_BUILD_WALL);
		}

		public void SetPlayerToolToDelete()
		{
			SetPlayerMode(PlayerMode.PLAY_MODE);
			SetPlayerTool(PlayerTool.PT_DELETE);
		}

		public void OnCloseWallOrSpeakerEditMenu()
		{
			if (playerMode != PlayerMode.EDIT_TABLE_MODE)
			{
				SetPlayerToolToSelect();
			}
		}
	}

}
