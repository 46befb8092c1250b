/*
 * Shows one task on the win screen: a localized title and description keyed by task id, a progress
 * text and slider, stars and a medal for the task's current level, and a claim button when the
 * task is complete. A claim click goes to OnTaskClick, which must be set beforehand. getSource
 * exposes this view to bindings under the name "WinTaskItemView".
 */
using System;
using Engine.Bindings;
using UnityEngine;
using UnityEngine.UI;
using app;
using Models;
using Task = Models.Task;

public class WinTaskItemView : MonoBehaviour, ISourceProvider
{
    [SerializeField]
    private Text _title;

    [SerializeField]
    private Text _description;

    [SerializeField]
    private Text _amountTF;

    [SerializeField]
    private Slider _progressSlider;

    [SerializeField]
    private Image _sliderFillImage;

    [SerializeField]
    private Button _claimBtn;

    [SerializeField]
    private Button _clickZone;

    public System.Action<WinTaskItemView> OnTaskClick { get; set; }

    [SerializeField]
    private GameObject[] _stars;

    [SerializeField]
    private Image _medalSprite;

    [SerializeField]
    private Sprite[] _medals;

    public int id;

    public Task Task { get; private set; }

    public void SetTaskItemView(Task task)
    {
        Task = task;
        id = Task.id;
        _title.text = Game.instance.getText("TASK_" + Task.id);
        _description.text = Game.instance.getText("TASK_DESCR_" + Task.id);
        invalidateProgress();
    }

    public void invalidateProgress()
    {
        _amountTF.text = Task.progress + " / " + Task.need;
        // The float cast avoids integer division, so progress 3 of 4 gives 0.75. The fill image is
        // hidden when progress is zero.
        _progressSlider.value = (float) Task.progress/Task.need;
        _sliderFillImage.enabled = _progressSlider.value > 0;

        if (Task.currentLevel > 0)
        {
            // At most three stars are switched on, one per level. The medal index is the level
            // minus one, so level 2 uses _medals[1]. Stars that are already on are never switched
            // off here.
            for (int i = 0; i < Task.currentLevel; i++)
            {
                if(i<=2)
                _stars[i].SetActive(true);
            }

            _medalSprite.gameObject.SetActive(true);
            _medalSprite.sprite = _medals[Task.currentLevel - 1];
        }
            SetTaskButtonState(Task.IsComplete());
    }

    public void SetTaskButtonState(bool status)
    {
        _claimBtn.gameObject.SetActive(status);
        _clickZone.enabled = status;
    }

    public void TaskRewardPicupPressed()
    {
        OnTaskClick(this);
    }

    public object getSource(string name)
    {
        if(name == "WinTaskItemView")
            return this;
        return null;
    }
}
