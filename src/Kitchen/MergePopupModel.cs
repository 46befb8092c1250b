/*
 * Model of the progress merge popup. setData sends one saved progress's data to listeners under
 * DATA, and close asks the UI manager to close this window with a Result that names the choice.
 */
using System;
using Engine;

namespace Kitchen
{
	public partial class MergePopupModel : IMergePopupModel
	{
		public const string DATA = "data";

		private readonly IUIManager _uiManager;

		public Action<string, object, object> OnChanged { get; set; }

		public MergePopupModel(IUIManager uiManager)
		{
			_uiManager = uiManager;
		}

		public void init()
		{
		}

		public void destroy()
		{
		}

		public void closeByTap()
		{
		}

		public void setData(MergePopupData progressData)
		{
			// The old value is always null because the model keeps no copy of the data.
			WindowModelHelper.safeCall(OnChanged, DATA, null, progressData);
		}

		public void close(string type)
		{
			_uiManager.closeWindow(this, new Result(type));
		}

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
