/*
 * Window presenter: UIManager inits it with model and view, destroys it on close.
 */
namespace Engine
{
    public interface IWindowPresenter
    {
        void init(IWindowModel model, IWindowView view);
        void destroy();
    }
}
