/*
 * Turns the blockpost view's presses into model closes (close counts as canceled, next does not).
 * The share press becomes a wall post through the social manager, titled with the localized game
 * title.
 */
using app;
using Engine;
using Social;

namespace Kitchen
{
    public class OpenBlockpostPresenter : IOpenBlockpostPresenter
    {
        private readonly ISocialManager _socialManager;
        private IOpenBlockpostModel _model;

        public OpenBlockpostPresenter(ISocialManager socialManager)
        {
            _socialManager = socialManager;
        }

        public void init(IWindowModel model, IWindowView view)
        {
            // The view is not kept, because this presenter sends nothing back to it.
            _model = (IOpenBlockpostModel) model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public void nextPressed()
        {
            _model.close(false);
        }

        public void Share()
        {
            _socialManager.wallPost(Game.instance.getText("GAME_TITLE"), null);
        }
    }
}
