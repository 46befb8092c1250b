/*
 * Defines a model whose setData flag can be read as isFromStack; close takes a level id.
 */
using Engine;
using Models;

namespace Kitchen
{
    public interface IMessageWindowModel : IWindowModel, IObservable
    {
        bool isFromStack { get; }

        void close(int idLevel);
        void setData(bool isFromStack);
    }
}
