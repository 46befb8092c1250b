// Stand-in for the ootii com.ootii.Actors.LifeCores namespace: two map files import it but call none of its members.
namespace com.ootii.Actors.LifeCores
{
	internal static class NamespaceOnly
	{
	}
}
