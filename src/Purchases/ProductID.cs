/*
 * Holds one product's ids for Unity and for each store, plus its product type. Equality and
 * hashing cover all four fields.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Purchases
{
	public class ProductID
	{
		public string unityID;
		public string playMarketID;
		public string appStoreID;
		public ProductType type;
		
		public override bool Equals(object obj)
		{
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}
			
			ProductID other = (ProductID)obj;
			return this.unityID == other.unityID && this.playMarketID == other.playMarketID
				&& this.appStoreID == other.appStoreID && this.type == other.type;
		}
		
		public override int GetHashCode()
		{
			// The hash starts at 91 (13*7) and folds in each field's hash times 7, with wrapping
			// allowed. With all ids null and type 0, the result is 31213.
			return unchecked((((13 * 7 + (this.unityID != null ? this.unityID.GetHashCode() : 0)) * 7 + (this.playMarketID != null ? this.playMarketID.GetHashCode() : 0)) * 7 + (this.appStoreID != null ? this.appStoreID.GetHashCode() : 0)) * 7 + (int)this.type);
		}
		
		public string getStoreId()
		{
			// Always returns the Play Market id, whatever the platform.
			return playMarketID;
		}
	}
}
