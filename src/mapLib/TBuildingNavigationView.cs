/*
 * Drives a vertical floor picker for a building map: it shows friend avatars with pointers at
 * their floors, lets the player drag along a touch zone to choose a floor, and sends that floor to
 * the map navigator. OnEnable subscribes to the building navigator and to logout, hides avatars
 * and pointers, and builds a two-point line renderer. The user list then arrives through a
 * "setAvatarsInfo" change event, and init fills the avatars, wires the touch zone, measures floor
 * spacing and places pointers. While the zone is held, Update moves the floor label and onOver
 * redraws the line. On release, the chosen floor is sent and the labels are hidden.
 */
using Engine;
using Models;
using Social;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xmls;
using Zenject;

namespace mapLib
{
	public class TBuildingNavigationView : MonoBehaviour, IObservable
	{
		[Inject]
		private ILog _log;

		[Inject]
		private TBuildingNavigation _buildingNavigator;

		[Inject]
		private TMapNavigator _mapNavigator;

		/// <summary>
		/// Paired with pointers by index. Every loop uses the avatar index to read pointers, so
		/// pointers needs at least as many entries as avatars.
		/// </summary>
		public TBuildingAvatarView[] avatars;

		public GameObject[] pointers;

		public GameObject touchZone;

		public GameObject currentFloorNum;

		public GameObject floorNum;

		public GameObject pointsLine;

		/// <summary>
		/// Users from the last "setAvatarsInfo" event. init gives user i to avatar i and hides any
		/// avatar past the end of the list.
		/// </summary>
		private List<BaseUser> _users;

		private ClickReciever touchFloorListener;

		private Text _currentFloorNumTF;

		private Text _floorNumTF;

		private bool _onClick;

		/// <summary>
		/// Set between press and release on the touch zone. Update moves the floor label only while
		/// this is true.
		/// </summary>
		private bool _allowTrackingCoordinates;

		private int _currentFloor;

		/// <summary>
		/// Height of one floor slice of the touch-zone icon: the icon height divided by
		/// floorsCount. For example, a 300-unit icon with 10 floors gives 30.
		/// </summary>
		private float _floorInterval;

		private float _defaultXPos;

		private float _touchZoneHeight;

		/// <summary>
		/// The floor label's y at the last release. onOver falls back to it when called with -1.
		/// </summary>
		private float _savedY;

		private Camera _mainCamera;

		private LineRenderer lineRenderer;

		private GameObject dashedLineGO;

		/// <summary>
		/// The two points of the connecting line, in the line object's local units. Label y values
		/// are divided by 100 to offset the 100x scale set in drawDashedLine.
		/// </summary>
		private Vector3[] positions;

		private Vector3 mousePosition;

		public Action<string, object, object> OnChanged
		{
			get;
			set;
		}

		private void Start()
		{
			// currentPosition needs this camera to turn the pointer's screen position into world
			// space.
			_mainCamera = GameObject.Find("Camera").GetComponent<Camera>();
		}

		private void OnEnable()
		{
			// Removing before adding keeps a single subscription when the object is enabled more
			// than once.
			_buildingNavigator.OnChanged -= setAvatarsInfo;
			_buildingNavigator.OnChanged += setAvatarsInfo;
			SocialManager.OnLogout -= onLogout;
			SocialManager.OnLogout += onLogout;
			// drawDashedLine runs before onOut so that onOut can collapse the new line's points.
			initAvatarsAndPointers();
			drawDashedLine();
			onOut();
		}

		/// <summary>
		/// Subscribes to each avatar's clicks and hides every avatar and pointer until user data
		/// arrives. Null entries are skipped.
		/// </summary>
		private void initAvatarsAndPointers()
		{
			for (int i = 0; i < avatars.Length; i++)
			{
				if (avatars[i] != null)
				{
					avatars[i].OnChanged -= onAvatarClick;
					avatars[i].OnChanged += onAvatarClick;
					avatars[i].gameObject.SetActive(false);
				}
				if (pointers[i] != null)
				{
					pointers[i].gameObject.SetActive(false);
				}
			}
		}

		private void setAvatarsInfo(string field, object listUsers, object arg3)
		{
			// Only this field name is acted on. The payload is cast to List<BaseUser>, so any
			// other payload type throws.
			if (field == "setAvatarsInfo")
			{
				_users = (List<BaseUser>)listUsers;
				init();
			}
		}

		private void init()
		{
			int index = 0;
			foreach (TBuildingAvatarView avatar in avatars)
			{
				if (index < _users.Count)
				{
					avatar.gameObject.SetActive(true);
					avatar.setData(_users[index]);
					avatar.floor = _users[index].currentFloor;
				}
				else
				{
					avatar.gameObject.SetActive(false);
					pointers[index].SetActive(false);
				}
				index++;
			}
			touchFloorListener = touchZone.transform.GetComponent<ClickReciever>();
			touchFloorListener.objectToPass = this;
			// Remove-then-add keeps one handler on the touch zone when init runs again after a new
			// user list.
			touchFloorListener.onClick.RemoveListener(OnDownUpZoneHandler);
			touchFloorListener.onClick.AddListener(OnDownUpZoneHandler);
			// The child named "icon" sets the drag range. Its height is the zone height, and that
			// height divided by the floor count is the floor interval.
			RectTransform iconRect = touchZone.transform.Find("icon").gameObject.transform.GetComponent<RectTransform>();
			_floorInterval = RectTransformUtils.GetHeight(iconRect) / (float)_buildingNavigator.floorsCount;
			_defaultXPos = floorNum.transform.localPosition.x;
			_touchZoneHeight = RectTransformUtils.GetHeight(iconRect);
			_currentFloorNumTF = currentFloorNum.transform.GetComponentInChildren<Text>();
			_floorNumTF = floorNum.transform.GetComponentInChildren<Text>();
			_currentFloorNumTF.text = _buildingNavigator.currentFloorNumber.ToString();
			// Labels are hidden before createLines places the pointers for the new users.
			onOut();
			createLines();
		}

		/// <summary>
		/// A press only starts tracking. A release stops it, keeps the label's y, hides the labels
		/// and goes to the floor that showFloor last computed while dragging.
		/// </summary>
		private void OnDownUpZoneHandler(bool isDown, PointerEventData eventData, object passedObject)
		{
			if (isDown)
			{
				_allowTrackingCoordinates = true;
				return;
			}
			_allowTrackingCoordinates = false;
			_savedY = floorNum.transform.localPosition.y;
			onOut();
			onClick();
		}

		private Vector3 currentPosition
		{
			get
			{
				// The result is also cached in mousePosition.
				mousePosition = _mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
				return mousePosition;
			}
		}

		private void Update()
		{
			if (_allowTrackingCoordinates)
			{
				// The label follows the pointer's y in its parent's local space while its x stays
				// fixed. The next lines clamp y to the range 0 to _touchZoneHeight.
				floorNum.transform.localPosition = new Vector3(_defaultXPos, floorNum.transform.parent.InverseTransformPoint(currentPosition).y);
				if (floorNum.transform.localPosition.y < 0f)
				{
					floorNum.transform.localPosition = new Vector3(_defaultXPos, 0f);
				}
				else if (floorNum.transform.localPosition.y > _touchZoneHeight)
				{
					floorNum.transform.localPosition = new Vector3(_defaultXPos, _touchZoneHeight);
				}
				// Because of the clamp, y here is never negative, so onOver never takes its -1
				// fallback from this path.
				onOver(floorNum.transform.localPosition.y);
			}
		}

		private void showFloor(float y)
		{
			// Counts whole floor slices from the top and subtracts them from floorsCount. For
			// example, height 300, interval 30, 10 floors and y 250 give (300-250)/30 = 1.67,
			// which truncates to 1, so the floor is 9. y 300 gives 10 and y 0 gives 0.
			int floorsFromTop = (int)((_touchZoneHeight - y) / _floorInterval);
			_currentFloor = _buildingNavigator.floorsCount - floorsFromTop;
			_floorNumTF.text = _currentFloor.ToString();
		}

		private void drawDashedLine()
		{
			positions = new Vector3[2]
			{
				new Vector3(0f, 0f, 0f),
				new Vector3(0f, 0f, 0f)
			};
			dashedLineGO = new GameObject();
			dashedLineGO.transform.SetParent(gameObject.transform);
			// The 100x scale matches the /100 applied to label positions in onOver. Points are
			// local because useWorldSpace is off.
			dashedLineGO.transform.localScale = new Vector3(100f, 100f);
			dashedLineGO.name = "dottedLine";
			dashedLineGO.transform.localPosition = Vector3.zero;
			dashedLineGO.AddComponent<LineRenderer>();
			lineRenderer = dashedLineGO.GetComponent<LineRenderer>();
			lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
			lineRenderer.useWorldSpace = false;
			lineRenderer.sortingOrder = 1;
			lineRenderer.receiveShadows = false;
			lineRenderer.alignment = LineAlignment.TransformZ;
			lineRenderer.shadowCastingMode = ShadowCastingMode.Off;
			lineRenderer.startColor = Color.black;
			lineRenderer.endColor = Color.black;
			lineRenderer.startWidth = 0.03f;
			lineRenderer.endWidth = 0.03f;
			lineRenderer.positionCount = positions.Length;
			lineRenderer.SetPositions(positions);
		}

		private void onOver(float newY)
		{
			// The navigator's floor id is zero-based; +1 gives the shown number. The label sits at
			// the top of that floor's slice. With 10 floors, interval 30, height 300 and shown
			// floor 4, y = 300 - 6*30 = 120.
			int shownFloor = _mapNavigator.getShowedFloorID() + 1;
			_currentFloorNumTF.text = shownFloor.ToString();
			float y = _touchZoneHeight - (float)(_buildingNavigator.floorsCount - shownFloor) * _floorInterval;
			currentFloorNum.transform.localPosition = new Vector3(_defaultXPos, y);
			// -1 means there is no new drag position, so the y saved at the last release is used.
			showFloor((newY != -1f) ? newY : _savedY);
			floorNum.SetActive(true);
			currentFloorNum.SetActive(true);
			pointsLine.SetActive(false);
			// Both points are scaled down by 100 for the line object's scale and moved 0.1 along
			// z.
			positions[0] = new Vector3(0f, currentFloorNum.transform.localPosition.y / 100f, 0f) + Vector3.forward * 0.1f;
			positions[1] = new Vector3(0f, floorNum.transform.localPosition.y / 100f, 0f) + Vector3.forward * 0.1f;
			if (lineRenderer != null)
			{
				lineRenderer.SetPositions(positions);
			}
		}

		private void onOut()
		{
			floorNum.SetActive(false);
			currentFloorNum.SetActive(false);
			pointsLine.SetActive(false);
			if (lineRenderer != null)
			{
				// Collapsing both points to the origin gives the line zero length while the labels
				// are hidden.
				positions[1] = (positions[0] = Vector3.zero);
				lineRenderer.SetPositions(positions);
			}
		}

		/// <summary>
		/// For each active avatar with a floor other than -1, places its pointer at that floor's
		/// height. If the pointer would overlap the previous one, it is pushed up by one pointer
		/// height. For example, height 40, previous 100, new 120 gives 140. It then labels the
		/// pointer with floor+1 and stretches the pointer's "lineTo" child toward the avatar's
		/// "lineHolder". Avatars with floor -1 have their pointer hidden.
		/// </summary>
		private void createLines()
		{
			_mapNavigator.getShowedFloorID();
			int index = 0;
			int previousFloor = -1;
			float previousY = 0f;
			float minY = float.MaxValue;
			// The height of pointers[0] is the spacing used for every pointer.
			float pointerHeight = ((RectTransform)pointers[0].transform).sizeDelta.y;
			Vector3 pointerPosition;
			Vector3 direction;
			foreach (TBuildingAvatarView avatar in avatars)
			{
				if (avatar.gameObject.activeSelf)
				{
					if (avatar.floor != -1)
					{
						pointers[index].SetActive(true);
						pointerPosition = pointers[index].gameObject.transform.localPosition;
						pointerPosition.y = _touchZoneHeight - _floorInterval * (float)(_buildingNavigator.floorsCount - avatar.floor);
						if (previousY > 0f && previousY + pointerHeight > pointerPosition.y)
						{
							pointerPosition.y = previousY + pointerHeight;
						}
						pointers[index].gameObject.transform.localPosition = pointerPosition;
						previousY = pointerPosition.y;
						if (pointerPosition.y > minY && avatar.floor != previousFloor)
						{
							pointerPosition.y = minY;
						}
						previousFloor = avatar.floor;
						minY = pointerPosition.y;
						pointers[index].transform.GetComponentInChildren<Text>().text = (avatar.floor + 1).ToString();
						GameObject lineHolder = avatar.instance.transform.Find("lineHolder").gameObject;
						GameObject lineTo = pointers[index].transform.Find("lineTo").gameObject;
						// Distance is measured between the pointer's third ancestor space and the
						// holder's fourth ancestor space, so it depends on those hierarchy depths.
						Vector3 pointerLocal = pointers[index].transform.parent.parent.parent.InverseTransformPoint(pointers[index].transform.position);
						Vector3 holderLocal = lineHolder.transform.parent.parent.parent.parent.InverseTransformPoint(lineHolder.transform.position);
						float distance = Vector3.Distance(holderLocal, pointerLocal);
						direction = pointers[index].transform.position - lineHolder.transform.position;
						direction = pointers[index].transform.InverseTransformDirection(direction);
						// Atan2 returns radians; 57.29578 converts them to degrees. The angle is
						// that of the holder-to-pointer vector in the pointer's local space, and
						// it rotates "lineTo", whose width is set to the distance.
						float angle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
						lineTo.transform.eulerAngles = new Vector3(0f, 0f, angle);
						Vector2 sizeDelta = ((RectTransform)lineTo.transform).sizeDelta;
						sizeDelta.x = distance;
						((RectTransform)lineTo.transform).sizeDelta = sizeDelta;
					}
					else
					{
						pointers[index].SetActive(false);
					}
				}
				index++;
			}
		}

		public void changePlayerInfo()
		{
			_buildingNavigator.searchFriendsProgress();
		}

		/// <summary>
		/// Acts only once after a zone release: it shows the labels at the saved y and clears the
		/// flag, so later calls do nothing until the next release.
		/// </summary>
		public void fakeOnOver()
		{
			if (_onClick)
			{
				onOver(-1f);
				_onClick = false;
			}
		}

		/// <summary>
		/// If arg3 is true, goes to the navigator's last opened floor, passed as the vector's two
		/// components cast to int. Otherwise floorId is the target. arg3 must be a boxed bool and
		/// floorId a boxed int, or the casts throw.
		/// </summary>
		private void onAvatarClick(string field, object floorId, object arg3)
		{
			if ((bool)arg3)
			{
				Vector2 lastOpenedFloorId = _mapNavigator.getLastOpenedFloorId();
				_mapNavigator.onClickGoToFloor((int)lastOpenedFloorId.x, (int)lastOpenedFloorId.y);
			}
			else
			{
				_mapNavigator.onClickGoToFloor((int)floorId);
			}
		}

		private void onClick()
		{
			_onClick = true;
			// _currentFloor is 1-based, and the navigator takes a 0-based index. Floor 0 from the
			// bottom edge is clamped to index 0.
			int floorIndex = _currentFloor - 1;
			_mapNavigator.onClickGoToFloor((floorIndex >= 0) ? floorIndex : 0);
		}

		/// <summary>
		/// Unsubscribes and hides every avatar and pointer. Subscriptions return on the next
		/// OnEnable through initAvatarsAndPointers.
		/// </summary>
		private void onLogout()
		{
			int index = 0;
			foreach (TBuildingAvatarView avatar in avatars)
			{
				avatar.OnChanged -= onAvatarClick;
				avatar.gameObject.SetActive(false);
				pointers[index].SetActive(false);
				index++;
			}
		}

		private void OnDestroy()
		{
			_buildingNavigator.OnChanged -= setAvatarsInfo;
			foreach (TBuildingAvatarView avatar in avatars)
			{
				avatar.OnChanged -= onAvatarClick;
			}
			// OnLogout is static, so without this removal it would keep a delegate to this
			// destroyed view.
			SocialManager.OnLogout -= onLogout;
		}
	}
}
