using utils;

namespace Server
{
	/// <summary>
	///This class includes all method for rewarding player
	/// </summary>
	public class SRewardLocation
	{
		public void giveBonus (int taskLevel, int taskId)
		{
		}

		/// <summary>
		/// FIELD_USER_REWARDS_OBJ and FIELD_REWARDS_OBJ_LIST below share the key "r", so they
		/// cannot be told apart within one object.
		/// </summary>
		public const string FIELD_AVAILABLE_REWARDS_EXIST = "e";
		public const string FIELD_USER_REWARDS_OBJ= "r";
		public const string FIELD_REWARDS_OBJ_LIST = "r";
		public const string FIELD_STATUS = "s";
		public const string FIELD_USERS_OBJ_LIST = "u";
	}
}
