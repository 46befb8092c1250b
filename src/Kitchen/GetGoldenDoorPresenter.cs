/*
 * Passes sprite, location-id and close requests from the golden door view on to the model it was
 * given in init.
 */
using Engine;
using UnityEngine;

namespace Kitchen
{
    public class GetGoldenDoorPresenter : IGetGoldenDoorPresenter
    {
        private IGetGoldenDoorModel _model;

        /// <summary>
        /// The model must implement IGetGoldenDoorModel, or this cast throws; init must run before
        /// the other methods.
        /// </summary>
        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IGetGoldenDoorModel) model;
        }

        public void destroy()
        {
        }

        public Sprite GetDoorwaySprite()
        {
            return _model.GetDoorwaySprite();
        }

        public Sprite GetDoorSprite()
        {
            return _model.GetDoorSprite();
        }

        public int GetLocationID()
        {
            return _model.GetLocationID();
        }

        public void Close()
        {
            _model.close();
        }
    }
}
