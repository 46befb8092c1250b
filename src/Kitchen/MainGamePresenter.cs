/*
 * Connects the game HUD view to its model. init stores both and subscribes to the model's changes.
 * The public methods forward pause, application pause, finish, initialization and star transforms
 * to the model. The only change it reacts to is startData, which makes the view show the kitchen.
 * StartKitchenData carries the data a kitchen is started with.
 */
namespace Kitchen
{
    using System;
    using kitchenLib;
    using Engine;
    using mapLib;
    using UnityEngine;
    using Zenject;

    public class MainGamePresenter : IMainGamePresenter
    {
        private IMainGameModel _model;
        private IMainGameView _view;

        [Inject] private ILog _log;

        public Action<string, object, object> OnChanged { get; set; }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IMainGameModel) model;
            _view = (IMainGameView) view;

            // destroy removes this handler, so a discarded presenter stops receiving model
            // changes.
            _model.OnChanged += OnModelChanged;
        }

        public void pausePressed()
        {
            _model.pause();
        }

        public void setApplicationPause(bool pause)
        {
            _model.setApplicationPause(pause);
        }

        public void kitchenFinished(KitchenResult kitchenResult)
        {
            _model.kitchenFinished(kitchenResult);
        }

        public void InitializedSuccessfully()
        {
            _model.initialized = true;
        }

        public void InitStarTransforms(Transform[] transforms)
        {
            _model.InitStarTransforms(transforms);
        }

        private void OnModelChanged(string field, object prevVal, object val)
        {
            if (!string.IsNullOrEmpty(field))
            {
                // Every other field, and an empty or null field name, is ignored.
                if (field == MainGameModel.field_startData)
                {
                    _view.showKitchen(_model.startData);
                } 
            }
        }

        public void destroy()
        {
            _model.OnChanged -= OnModelChanged;
        }
    }

    /// <summary>
    /// A plain holder of start parameters; kitchenCallback receives the KitchenResult,
    /// shopAfterLocID defaults to -1, and the other fields start at their type defaults.
    /// </summary>
    public class StartKitchenData
    {
        public TMap map;
        public TLocation location;
        public System.Xml.XmlNode tryRecipe;
        public System.Xml.XmlNode[] boosters;
        public System.Xml.XmlNode[] premium;
        public Action<KitchenResult> kitchenCallback;
        public bool isShop;
        public int mapId;

        public int shopAfterLocID = -1;
    }
}
