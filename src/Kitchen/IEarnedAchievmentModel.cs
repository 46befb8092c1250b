/*
 * Defines a model set with a message string, with close.
 */
using Engine;


namespace Kitchen
{
    public interface IEarnedAchievmentModel : IWindowModel, IObservable
    {
        void close();
        void setData(string message);
    }
}
