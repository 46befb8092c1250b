/*
 * Lists five value source kinds: model, view, presenter, source provider or none.
 */
namespace Engine.Bindings
{
    public enum ValueSourceType
    {
        model,
        view,
        presenter,
        sourceProvider,
        none
    }
}
