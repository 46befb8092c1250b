/*
 * Declares a provider that returns a user identifier string synchronously.
 */
namespace Engine.Guid {

    public interface IUserGuidProvider {
        string getGuid();
    }
}
