/*
 * Carries the finish window's outcome string and a location id, which is -1 when none is given.
 */
namespace Kitchen
{
	public partial class FinishLevelModel
	{
		public class Result
		{
			public readonly string type;
			public readonly int afterLocId;

			public Result(string type, int afterLocId = -1)
			{
				this.type = type;
				this.afterLocId = afterLocId;
			}
		}
	}
}
