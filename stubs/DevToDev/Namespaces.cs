// Stand-in for the DevToDev SDK namespaces Devtodev.Unity3D.Scripts and devtodev_cross: imported by two game files, none of their members called.
namespace Devtodev.Unity3D.Scripts
{
	internal static class NamespaceOnly
	{
	}
}

namespace devtodev_cross
{
	internal static class NamespaceOnly
	{
	}
}
