/*
 * Defines a model set from LitJson data, with close, and receive taking a share flag.
 */
using Engine;
using LitJson;

namespace Kitchen
{
	public interface IDailyBonusModel : IWindowModel, IObservable
	{
		void setData(JsonData dailyBonusData);
		void close();
		void receive(bool isShare);
	}
}
