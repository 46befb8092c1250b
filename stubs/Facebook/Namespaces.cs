// Stand-in for the Facebook SDK namespaces Facebook.MiniJSON and Facebook.Unity.Canvas: imported by two game files, none of their members called.
namespace Facebook.MiniJSON
{
	internal static class NamespaceOnly
	{
	}
}

namespace Facebook.Unity.Canvas
{
	internal static class NamespaceOnly
	{
	}
}
