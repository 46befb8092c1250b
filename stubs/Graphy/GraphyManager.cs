// Stand-in for Graphy's Tayx.Graphy.GraphyManager (FPS monitor): only the two enums the game's Graphy interfaces name.
namespace Tayx.Graphy
{
	public class GraphyManager
	{
		public enum ModuleState
		{
			FULL,
			TEXT,
			BASIC,
			BACKGROUND,
			OFF
		}

		public enum ModulePosition
		{
			TOP_RIGHT,
			TOP_LEFT,
			BOTTOM_RIGHT,
			BOTTOM_LEFT,
			FREE
		}
	}
}
