/*
 * Defines a model set from dish XML data, with close.
 */
using Engine;


namespace Kitchen
{
    public interface IRecipeInfoPopupModel : IWindowModel, IObservable
    {
        void close();
        void setData(DishXmlData dishData);
    }
}
