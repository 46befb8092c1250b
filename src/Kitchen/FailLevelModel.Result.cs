/*
 * Carries the string outcome that the level-failed window closes with to its caller.
 */
namespace Kitchen
{
	public partial class FailLevelModel
	{
		public class Result
		{
			public readonly string type;

			public Result(string type)
			{
				this.type = type;
			}
		}
	}
}
