/*
 * Shows a paged, horizontally scrolling row of friend icons. Setting dataProvider (null becomes an
 * empty list) binds the icon prefab in the Zenject container as transient and rebuilds the row.
 * The rebuild resets scroll to x = 0, destroys the old icons, and resolves, parents, scales and
 * connects one new icon per data item. pressNext and pressPrevious tween the content by one mask
 * width within bounds, hide both arrows while moving, and let pressButtonsShow restore them at the
 * end. OnDestroy removes the binding.
 */
using System.Collections.Generic;
using DigitalRuby.Tween;
using UnityEngine;
using Zenject;

public class TListView : MonoBehaviour
{
    public GameObject leftSideButton;

    public GameObject rightSideButton;

    public GameObject listItems;

    public GameObject scrollView;

    public GameObject friendItemPrefab;

    [Inject]
    private DiContainer _container;

    private List<FriendListData> _dataProvider = null;
    private List<FriendIconRenderData> _friendIconRendererList = null;

    /// <summary>
    /// Added to the content width only when pressNext clamps at the right end.
    /// </summary>
    private int spacing = -15;

    /// <summary>
    /// Read once in Start from the scroll view's sizeDelta; each arrow press moves the content by
    /// this amount.
    /// </summary>
    private float maskWidth;

    void Start()
    {
        maskWidth = scrollView.transform.GetComponent<RectTransform>().sizeDelta.x;
        updateNavigationButtons();
    }

    public void updateFriendsList()
    {
        if (_friendIconRendererList != null && _friendIconRendererList.Count > 0)
        {
            for (int i = 0; i < _friendIconRendererList.Count; i++)
            {
                _friendIconRendererList[i].update();
            }
        }
    }

    private void initFriendsIcons()
    {
        Vector3 pos = listItems.transform.localPosition;
        pos.x = 0;
        listItems.transform.localPosition = pos;
        cleanContainer();
        updateNavigationButtons();
        _friendIconRendererList = new List<FriendIconRenderData>();
        FriendIconRenderData renderData;
        // Each Resolve makes a new prefab instance because of the AsTransient binding, so the
        // dataProvider setter must bind before this runs.
        foreach (FriendListData item in _dataProvider)
        {
            GameObject itemRenderer = _container.Resolve<FriendIconRenderData>().gameObject;
            itemRenderer.transform.SetParent(listItems.transform);
            itemRenderer.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            renderData = itemRenderer.GetComponent<FriendIconRenderData>();
            renderData.connect(item);
            _friendIconRendererList.Add(renderData);

        }
    }

    private void updateNavigationButtons()
    {
        // More than four items shows only the right arrow, since content starts at x = 0;
        // otherwise both arrows are hidden.
        if (_dataProvider != null && _dataProvider.Count > 4)
        {
            rightSideButton.gameObject.SetActive(true);
            leftSideButton.gameObject.SetActive(false);
        }
        else
        {
            buttonsState(false);
        }
    }

    public List<FriendListData> dataProvider
    {
        set
        {
            if (value == null)
            {
                _dataProvider = new List<FriendListData>();
            }
            else
            {
                _dataProvider = value;
            }
            // Binds only when no binding exists, so repeated assignments reuse the first binding,
            // and OnDestroy's Unbind clears it.
            if (!_container.HasBinding<FriendIconRenderData>())
            {
                _container.Bind<FriendIconRenderData>().FromComponentInNewPrefab(friendItemPrefab).AsTransient();
            }
            initFriendsIcons();
        }
    }

    private void cleanContainer()
    {
        foreach (Transform child in listItems.transform)
        {
            Destroy(child.gameObject);
        }
        // Destroy takes effect at frame end, so DetachChildren removes the old icons from
        // listItems right away and the new icons are parented into an empty container.
        listItems.transform.DetachChildren();
    }

    public void pressPrevious()
    {
        buttonsState(false);
        float newx = listItems.transform.localPosition.x + maskWidth;
        // Keeps content from passing its left edge: at x = -100 with maskWidth 400, newx 300 is
        // clamped to 0.
        if (newx > 0)
        {
            newx = 0;
        }
        TweenScroll(listItems, newx);
    }

    public void pressNext()
    {
        buttonsState(false);
        float newx = listItems.transform.localPosition.x - maskWidth;

        // If one page would pass the content width, the content snaps to -(width + spacing). With
        // width 1000, x = -800 and maskWidth 400, newx -1200 becomes -985.
        if (Mathf.Abs(newx) > listItems.transform.GetComponent<RectTransform>().sizeDelta.x)
        {
            newx = -(listItems.transform.GetComponent<RectTransform>().sizeDelta.x + spacing);
        }
        TweenScroll(listItems, newx);
    }

    private void pressButtonsShow()
    {
        // For x ≤ 0, visibleRight is maskWidth plus the distance scrolled, so the right arrow
        // shows while |x| is below the content width. At x = -985, width 1000 and maskWidth 400,
        // 1385 < 1400 keeps it visible.
        float visibleRight = Mathf.Abs(maskWidth - listItems.transform.localPosition.x);
        leftSideButton.SetActive(listItems.transform.localPosition.x < 0);
        rightSideButton.SetActive(visibleRight < listItems.transform.GetComponent<RectTransform>().sizeDelta.x + maskWidth);
    }

    private void TweenScroll(GameObject scrollContent, float newX)
    {
        var startPosition = (Vector2) scrollContent.transform.localPosition;
        var endPosition = new Vector2(newX, startPosition.y);

        // A 0.8 s quadratic ease-out tween. The progress callback writes each value to
        // localPosition, and the completion callback restores the arrows.
        scrollContent.gameObject.Tween("MoveScroll", startPosition, endPosition, 0.8f, TweenScaleFunctions.QuadraticEaseOut,
            t =>
            {
                scrollContent.transform.localPosition = t.CurrentValue;
            },
            t =>
            {
                pressButtonsShow();
            });
    }

    private void buttonsState(bool enable)
    {
        leftSideButton.gameObject.SetActive(enable);
        rightSideButton.gameObject.SetActive(enable);
    }

    private void OnDestroy()
    {
        // Removes the binding added by the dataProvider setter, so a later setter call binds
        // again.
        _container.Unbind<FriendIconRenderData>();
        _friendIconRendererList = null;
    }
}
