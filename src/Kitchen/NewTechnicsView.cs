/*
 * View of the NewTechnics window: its close and to-shop buttons forward to the presenter set in
 * init, and Zenject injects the public ILibrary field.
 */
namespace Kitchen
{
    using app;
    using Engine;
    using UnityEngine;
    using Zenject;

    public class NewTechnicsView : MonoBehaviour, INewTechnicsView
    {
        [Inject] public ILibrary library;

        private INewTechnicsPresenter _presenter;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (INewTechnicsPresenter) presenter;
        }

        public void closePressed()
        {
            _presenter.closePressed();
        }

        public void toShopPressed()
        {
            _presenter.toShopPressed();
        }
    }
}
