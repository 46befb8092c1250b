using UnityEngine;

/// <summary>
/// The bottom panel of the map screen: its buttons and the quests' attention mark.
/// </summary>
public class TDownPanelView : MonoBehaviour
{
	public static TDownPanelView instance;

	public GameObject ShopButton;
	public GameObject WorldButton;
	public GameObject UpgradeButton;
	public GameObject StarsButton;
	public GameObject KeysButton;

	[SerializeField]
	private GameObject _questsAttentionMark;

	public bool IsKeysBtnPressed { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void keysPressed()
	{
		IsKeysBtnPressed = true;
	}

	public void SetQuestsAttentionMark(bool active)
	{
		_questsAttentionMark.SetActive(active);
	}
}
