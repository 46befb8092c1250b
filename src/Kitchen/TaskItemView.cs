/*
 * Shows one continuation task: its icon, two description lines and a booster count. SetData fills
 * everything, and SetCountData can later update the count alone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Kitchen
{
    public class TaskItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private GameObject _boosterCountHolder;
        [SerializeField]
        private Text _boosterCount;
        [SerializeField]
        private Text _description1;
        [SerializeField]
        private Text _description2; 

        public void SetData(ContinuationTaskData data)
        {
            _iconImage.sprite = data.IconSprite;
            _description1.text = data.DescriptionText1;
            _description2.text = data.DescriptionText2;

            SetCountData(data.BoosterCount);
        }

        /// <summary>
        /// The count holder is hidden for zero or negative counts, but the text is still written.
        /// It therefore shows the current value whenever the holder is visible again.
        /// </summary>
        public void SetCountData(int count)
        {
            _boosterCountHolder.SetActive(count > 0);
            _boosterCount.text = count.ToString();
        }
    }
}
