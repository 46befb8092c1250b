/*
 * Fills a golden door display: sets the doorway sprite, gives the same door sprite to every image
 * in _doors, and shows the location id as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldenDoorSettings : MonoBehaviour
{
    [SerializeField]
    private Image _doorView;

    [SerializeField]
    private Image[] _doors;

    [SerializeField]
    private Text _locId;

    public void Init(Sprite doorway, Sprite door, int id)
    {
        _doorView.sprite = doorway;

        for (int i = 0; i < _doors.Length; i++)
        {
            _doors[i].sprite = door;
        }

        _locId.text = id.ToString();
    }
}
