/*
 * Declares a parameterless void delegate and an enum of three social network kinds, where EDITOR
 * is value 0 and so the default.
 */
namespace Social
{
	public delegate void SocialManagerEventHandler();

	public enum SocialNetworkType
	{
		EDITOR,
		OK,
		FB,
	}
}
