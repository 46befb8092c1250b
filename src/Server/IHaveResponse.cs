/*
 * Declares an object that builds a response string.
 */
namespace Server
{
	public interface IHaveResponse
	{
        string createResponse();
	}
}
