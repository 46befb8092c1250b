/*
 * Maps the birthday window's buttons onto the model's close: the close button passes true, which
 * the model reports as a cancel, and the get button passes false. getImage builds the object named
 * by idKey from the library and returns its icon sprite.
 */
using app;
using Engine;
using kitchenLib.uiLib;
using UnityEngine;

namespace Kitchen
{
    public class THappyBirthdayPresenter : ITHappyBirthdayPresenter
    {
        private readonly ILibrary _library;
        private ITHappyBirthdayModel _model;

        public THappyBirthdayPresenter(ILibrary library)
        {
            _library = library;
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ITHappyBirthdayModel)model;
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public void getPressed()
        {
            _model.close(false);
        }

        public Sprite getImage(string idKey)
        {
            return _library.createObject<Sprite>(idKey).getIcon();
        }

        public void destroy()
        {
        }
    }
}
