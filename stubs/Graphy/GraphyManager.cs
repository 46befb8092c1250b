// Stand-in for Graphy's Tayx.Graphy.GraphyManager (FPS monitor): only the two enum types the game's Graphy interfaces name.
namespace Tayx.Graphy
{
	public class GraphyManager
	{
		public enum ModuleState
		{
		}

		public enum ModulePosition
		{
		}
	}
}
