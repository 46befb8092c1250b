/*
 * Contract for objects that react to a language change through one parameterless call.
 */
namespace app
{
	public interface IDynamicLanguage
	{
		void changeLanguage();
	}
}
