/*
 * Builds the language selection list. Start binds LangItemView to the assigned prefab in the
 * container, then creates one item per language node from the model. Each item switches the
 * language when clicked. Back delegates closing to the presenter. OnDestroy removes the binding so
 * a later window can bind its own prefab.
 */
namespace Kitchen
{
    using Engine;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;

    public class LangsWindowView : MonoBehaviour, IWindowView
    {
        [Inject] private ILog _log;
        [Inject] private DiContainer _container;

        private LangsWindowPresenter _presenter;

        public Button leftBtn;
        public Button rightBtn;
        public Text title;
        public GameObject scrollContent;
        public GameObject langItemView;

        public GameObject getGameObject()
        {
            return gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (LangsWindowPresenter)presenter;
        }

        void Start()
        {     
            // AsTransient makes each Resolve instantiate a fresh copy of the prefab; the check
            // keeps an existing binding from being added twice.
            if (!_container.HasBinding<LangItemView>())
            {
                _container.Bind<LangItemView>()
                    .FromComponentInNewPrefab(langItemView)
                    .AsTransient();
            }
            initLangsView();
        }

        private   void initLangsView()
        {
            GameObject itemView; 
            
            foreach (var langNode in _presenter.model.langs())
            {
                // add dynamic component
                var view = _container.Resolve<LangItemView>();
                // The node's id attribute serves both as the language key and as the key for
                // looking up its display title.
                view.updateView(langNode.Attributes["id"].Value, null, 0, _presenter.model.getTitle(langNode.Attributes["id"].Value));
                itemView = view.gameObject;
                view.OnLangClicked += (langId) =>
                {
                    _presenter.model.changeLang(langId);
                };

                itemView.transform.SetParent(scrollContent.transform);
                // SetParent keeps the world transform by default, which can change the local
                // scale, so the scale is reset to one.
                itemView.transform.localScale = UnityEngine.Vector3.one;
            }

            // The arrows are hidden once the list is built; their handlers do nothing.
            leftBtn.gameObject.SetActive(false);
            rightBtn.gameObject.SetActive(false);
        }

        public void changeLang(string langId)
        {
            _presenter.model.changeLang(langId);
        }

        public void backPressed()
        {
            _presenter.closePressed();
        }

        public void leftPressed()
        {
        }

        public void rightPressed()
        {
        }

        private void OnDestroy()
        {
            _container.Unbind<LangItemView>();
        }
    }
}
