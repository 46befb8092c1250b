/*
 * Defines a model set from merge popup data; close takes a type string.
 */
using Engine;

namespace Kitchen
{
    public interface IMergePopupModel : IWindowModel, IObservable
    {
        void setData(MergePopupData progressData);
        void close(string type);
    }
}
