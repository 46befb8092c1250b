using System;
using LitJson;

namespace Kitchen
{
	/// <summary>
	/// The "N-pay" bank offer: active while the server sends its data ("bp"); a payment's bonus state is passed on.
	/// </summary>
	public class BankNPayOfferModel
	{
		private JsonData _data;

		public Action<JsonData> PaymentResultAction { get; set; }

		public bool active()
		{
			return _data != null;
		}

		public void updateData(JsonData data)
		{
			_data = data;
		}

		public void deactivate()
		{
			_data = null;
		}
	}
}
