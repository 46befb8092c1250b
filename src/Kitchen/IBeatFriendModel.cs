/*
 * Defines a model fed a friend user list and a kitchen result, offering share and cancel-flag
 * close.
 */
using Engine;
using Models;
using System.Collections.Generic;

namespace Kitchen
{
	public interface IBeatFriendModel : IWindowModel, IObservable
	{
		void close(bool isCanceled);

		void share();

		void setData(List<BaseUser> friendUsers, kitchenLib.KitchenResult kitchenRes);
	}
}
