/*
 * Offers the save-progress prompt's close and connect actions to the presenter set in init. It
 * shows the reward panel only when the given reward node has child nodes, so a null or empty node
 * hides it.
 */
using System.Xml;
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class SaveProgressView : MonoBehaviour, IWindowView
    {
        [SerializeField] private GameObject _rewardPanel;

        private ISaveProgressPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (ISaveProgressPresenter)presenter;
        }

        public void showReward(XmlNode rewardNode)
        {
            // The null check must come first: on a null node it short-circuits, so HasChildNodes
            // is never read and the panel is hidden.
            _rewardPanel.SetActive(rewardNode != null && rewardNode.HasChildNodes);
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void connectPressed()
        {
            _presenter.connectPressed();
        }
    }
}
