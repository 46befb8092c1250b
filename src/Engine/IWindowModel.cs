/*
 * Window model: UIManager calls init once shown and destroy on close.
 */
namespace Engine
{
    public interface IWindowModel
    {
        void init();
        void destroy();
        void closeByTap();
    }
}
