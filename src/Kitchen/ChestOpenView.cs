namespace Kitchen
{
    using Engine;
    using UnityEngine;

    public class ChestOpenView : MonoBehaviour, IWindowView
    {
        private IChestOpenPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (IChestOpenPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }
    }
}
