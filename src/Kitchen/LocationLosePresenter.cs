/*
 * Passes the lose popup's queries and actions straight to its model: the loss type and price for
 * display, and Close and BuyClick for the two choices. init must run first, because each of these
 * uses the stored model.
 */
namespace Kitchen
{
    using Engine;
    using Models;

    public class LocationLosePresenter : ILocationLosePresenter
    {
        private ILocationLoseModel _model;
        
        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ILocationLoseModel)model;
        }

        public void destroy()
        {
        }
        
        public LocationType GetLocationType()
        {
            return _model.GetLocationType();
        }
        
        public int GetPrice()
        {
            return _model.GetPrice();
        }
        
        public void Close()
        {
            _model.Close();
        }
        
        public void BuyClick()
        {
            _model.BuyClick();
        }
        
    }
}
