/*
 * Builds one floor of the map from its XML description and links it to a TFloor model. Awake
 * caches size, camera and the floor click receiver. init then creates doors and places the
 * escalator, blockpost, background and windows. connect must run after init: it writes layout
 * values (stairs position, size, active door x, stair width, y position) into the model and
 * subscribes to its changes. Floor and escalator clicks are sent back to the model with the floor
 * id and a position.
 */
using app;
using mapLib;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using utils;

public class TFloorView : MonoBehaviour, Engine.Bindings.ISourceProvider {

	[SerializeField] Image _background = null;
	[SerializeField] Image _leftWindow = null;
	[SerializeField] Image _rightWindow = null;

	[SerializeField] Door[] _doorsPrefab = null;
	[SerializeField] Transform _doorsParent = null;
	[SerializeField] UnlockLocationView _blockpost = null;
	[SerializeField] ChefInMap _chief = null;

	[SerializeField] Escalator _escalator = null;

	private ClickReciever touchFloorListener;
	TFloor _floor;

	public List<Door> doors {
		get; private set;
	}

	float _height;
	float _width;
	Vector2 _position;
	RectTransform mapRect;

	static string SCENE_OBJECT__TOUCHAREA = "touchArea";

	private Camera _mainCamera;

	Vector3 mousePosition;

	public int index {
		get {
			return _index;
		}
	}

	public bool IsActive {
		get {
			return _floor.isActive;
		}
	}

	int _index = -1;

	ILibrary _library;

	private void Awake() {
		// Needs a ClickReciever below this object and a scene object named "Camera"; height and
		// width are read once here and reused by connect.
		touchFloorListener = gameObject.GetComponentInChildren<ClickReciever>();
		touchFloorListener.objectToPass = this;
		touchFloorListener.onClick.AddListener(OnFloorClicked);
		this._height = transform.gameObject.GetComponent<RectTransform>().GetHeight();
		this._width = transform.gameObject.GetComponent<RectTransform>().GetWidth();
		_mainCamera = GameObject.Find("Camera").GetComponent<Camera>();
	}

	public void init(TFloor floor, ILibrary library) {
		_library = library;
		_floor = floor;

		var doorsXml = _floor.floorXml.ChildNodes;
		doors = new List<Door>();

		// Each child node becomes one door, always built from the first prefab; a non-integer
		// xOffset makes int.Parse throw.
		for (int i = 0; i < doorsXml.Count; i++) {

			var positionX = int.Parse(doorsXml[i].attrAsString("xOffset"));
			var doorInstance = Instantiate(_doorsPrefab[0], _doorsParent);
			doorInstance.transform.localScale = Vector3.one;
			doorInstance.transform.localPosition = new Vector3(positionX, 0, 0);
			doors.Add(doorInstance);
		}

		if (_floor.floorXml.hasOwnProperty("escalatorOffset")) {
			var offsetX = int.Parse(_floor.floorXml.attrAsString("escalatorOffset"));
			_escalator.gameObject.SetActive(true);
			_escalator.transform.localPosition = new Vector3(offsetX, _escalator.transform.localPosition.y, 0);
			_escalator.onClickAction += OnEscalatorClicked;
		} else {
			_escalator.gameObject.SetActive(false);
		}

		// The chief is hidden here, so GetChief returns null unless something else activates it.
		_chief.gameObject.SetActive(false);
		if (_floor.floorXml.hasOwnProperty("blockpostOffset")) {
			var offsetX = int.Parse(_floor.floorXml.attrAsString("blockpostOffset"));
			_blockpost.transform.localPosition = new Vector3(offsetX, _blockpost.transform.localPosition.y, 0);
			_blockpost.enabled = true;
		} else {
			_blockpost.gameObject.SetActive(false);
		}

		if (_floor.floorXml.hasOwnProperty("background")) {
			_background.gameObject.GetComponent<UBootstrap.Webp.UIImageWebp>().WebpAsset = _library.createObject<TextAsset>(_floor.floorXml.attrAsString("background") + "_webp_100_");
			// A y scale of -1 mirrors the background vertically.
			_background.transform.localScale = new Vector3(1, -1, 1);

		}

		if (_floor.floorXml.hasOwnProperty("leftWindow")) {
			_leftWindow.sprite = _library.createObject<Sprite>("mapWindow" + _floor.floorXml.attrAsString("leftWindow"));
		}

		if (_floor.floorXml.hasOwnProperty("rightWindow")) {
			_rightWindow.sprite = _library.createObject<Sprite>("mapWindow" + _floor.floorXml.attrAsString("rightWindow"));
		}
	}

	public ChefInMap GetChief() {
		if(_chief.gameObject.activeSelf)
			return _chief;
		return null;
	}

	public void connect(int index) {
		_index = index;
		_floor.stairsPos = getStairsPosition();
		_floor.floorHeight = _height;
		_floor.floorWidth = _width;

		_floor.doorActiveX = getActiveDoorPos();

		// Uses the escalator's nested instance, which exists only if its prefab spawned in Awake.
		var touchArea = _escalator.instance.transform.Find(SCENE_OBJECT__TOUCHAREA).gameObject;

		_escalator.instance.SetActive(_floor.isStairsVisible);
		_floor.stairWidth = touchArea.transform.GetWidth();
		// Floors stack by index, e.g. height 400 at index 2 gives y = 800 plus the player offset.
		_position = new Vector2(0, _height * _index + TPlayer.PLAYER_FLOOR_OFFSET);

		_floor.floorYPos = _position.y;

		// Removing first keeps a single subscription if connect runs again.
		_floor.OnChanged -= OnUpdate;
		_floor.OnChanged += OnUpdate;

	}

	/// <summary>
	/// Converts each door to a floor-local x measured from the left edge, e.g. width 1000 and local
	/// -200 give 300. The last active door wins and 0 means none. Each door's x is recorded in the
	/// model by locationId, and the first value is kept for duplicates.
	/// </summary>
	float getActiveDoorPos() {
		float activePos = 0;
		float pos = 0;
		float tmp;
		var offset = transform.GetWidth() * 0.5f;
		for (int i = 0; i < doors.Count; i++) {
			pos = transform.InverseTransformPoint(doors[i].transform.position).x + offset;
			if (doors[i].isActiveNoBonus())
				activePos = pos;
			if (!_floor.doors.TryGetValue(doors[i].locationId, out tmp))
				_floor.doors.Add(doors[i].locationId, pos);
		}
		return activePos;
	}

	private void OnEscalatorClicked(bool isDown, UnityEngine.EventSystems.PointerEventData eventData, object passedObject) {

		 _floor.OnClickEscalator(_floor.id, getStairsPosition());
	}

	void OnFloorClicked(bool isDown, UnityEngine.EventSystems.PointerEventData eventData, object passedObject) {

		// Acts only on release, using the press position projected through the main camera into
		// the parent's local x, with this floor's y.
		if (!isDown) {
			mousePosition = _mainCamera.ScreenToWorldPoint(eventData.pressPosition);

			_floor.OnClickFloor(_floor.id, new Vector3(gameObject.transform.parent.InverseTransformPoint(mousePosition).x, _position.y));
		}
	}

	private void OnDestroy() {
		touchFloorListener.onClick.RemoveListener(OnFloorClicked);
		_escalator.onClickAction -= OnEscalatorClicked;
		// _floor stays null if init never ran.
		if (_floor != null)
			_floor.OnChanged -= OnUpdate;
	}

	void OnUpdate(string field, object oldVal, object newVal) {
		switch (field) {
			// newVal must be a bool for the play and visibility cases; other field names are
			// ignored.
			case "OnPlayEscalator":
				_escalator.play((bool)newVal);
				break;
			case "OnStopEscalator":
				_escalator.stop();
				break;
			case "isStairsVisible":
				_escalator.instance.SetActive((bool)newVal);
				break;
		}
	}

	private Vector3 getStairsPosition() {
		mapRect = transform.GetComponent<RectTransform>();
		// Half the rect width plus the escalator's local x, e.g. 1000 wide with escalator at 120
		// gives 620.
		var x = (mapRect.rect.width / 2.0f) + _escalator.transform.localPosition.x;
		var y = _position.y;
		return new Vector3(x, y);
	}

	public object getSource(string name) {
		if (name == TFloor.NAME) {
			return _floor;
		}
		return null;
	}
}
