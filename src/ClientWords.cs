/*
 * Shows a client's speech word sprite, either the bingo sprite or a random pick from _words, sized
 * to the sprite's native size. SetAlpha fades it through the canvas group.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientWords : MonoBehaviour
{
    [SerializeField]
    private Image _wordImageContainer;

    [SerializeField]
    private Sprite[] _words;

    [SerializeField]
    private Sprite _bingo;

    [SerializeField]
    private CanvasGroup _canvasGroup;

    public void Init(bool setSpecial = false)
    {
        // Random.Range with int arguments excludes the upper bound, so any index from 0 to
        // _words.Length - 1 can be picked.
        _wordImageContainer.sprite = setSpecial 
            ? _bingo
            : _words[Random.Range(0, _words.Length)];
        _wordImageContainer.SetNativeSize();
    }

    public void SetAlpha(float alpha)
    {
        _canvasGroup.alpha = alpha;
    }
}
