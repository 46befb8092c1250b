// Stand-in for the CreativeSpore Super Tilemap Editor namespace: TUpPanel imports it but calls none of its members.
namespace CreativeSpore.SuperTilemapEditor
{
	internal static class NamespaceOnly
	{
	}
}
