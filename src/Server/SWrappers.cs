/*
 * Serializable response shapes whose short field names become the keys of the JSON replies, as in
 * createResponse, which wraps an OkResponce in a WrapperResponse.
 */
using System;
using System.Collections.Generic;

using LitJson;

namespace Server
{
	[Serializable]
	public class WrapperResponse
	{
		/// <summary>
		/// Holds any payload object, such as the OkResponce set by createResponse.
		/// </summary>
		public Object response;
	}

	[Serializable]
	public class WrapperWithStatusResponse : WrapperResponse
	{
		public string status = "1";
	}

	[Serializable]
	public class OkResponce{
		/// <summary>
		/// The viral-quest reply uses the same "1" status string.
		/// </summary>
		public string status = "1";
	}

	[Serializable]
	public class UserResponce{
		public UserBodyResponce u;
	}

	[Serializable]
	public class UserBodyResponce{
		public int e;
		public int k;
		public int et;//energyTimestamp
	}

	[Serializable]
	public class MResponce{
		public List<MBodyResponce> m;
	}

	[Serializable]
	public class MBodyResponce{
		public int i;
		public int g;
		public int s;
	}

	[Serializable]
	public class ChestsListResponce{
		public List<ChestBodyResponce> ce;
	}

	[Serializable]
	public class ChestBodyResponce{
		public int i;
		public int t;
		public int s;
	}

	[Serializable]
	public class AAListResponce{
		public List<AABodyResponce> aa;
	}

	[Serializable]
	public class AABodyResponce{
		public int le;
		public int ls;
		public int time;//timetimer
	}

	[Serializable]
	public class ItemBodyResponce{
		public int c;
	}

	[Serializable]
	public class ChiefHelpListResponce{
		public List<ChiefHelpBodyResponce> ch;
	}

	[Serializable]
	public class ChiefHelpBodyResponce{
		public int i;
		public int s;
	}

	[Serializable]
	public class ViralQuestBodyResponce{
		public int g;
		public bool w;
		public int s;
		public int st;
		/// <summary>
		/// Matches the string that getReward produces rather than an object.
		/// </summary>
		public string r;
		/// <summary>
		/// l and i share one shape, where m is the target and h the current count, as
		/// convertToClientView fills them for passed levels and invited friends.
		/// </summary>
		public ViralQuestPassLevelBodyResponce l;
		public ViralQuestPassLevelBodyResponce i;
	}

	[Serializable]
	public class ViralQuestObjectResponce{
		public ViralQuestBodyResponce vq;
	}

	[Serializable]
	public class ViralQuestPassLevelBodyResponce{
		public int m;
		public int h;
	}

	[Serializable]
	public class LevelCompleteBodyResponce
	{
		public int s;
		public UserBodyResponce u;
		public ViralQuestBodyResponce vq;
		/// <summary>
		/// These parts stay raw JsonData, so this class gives them no fixed shape.
		/// </summary>
		public JsonData aa;
		public JsonData of;
	}

	[Serializable]
	public class TaskBodyResponce
	{
		public int s;
		public int c;
	}
}
