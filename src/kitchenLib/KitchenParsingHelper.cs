/*
 * Collects, for one recipe or a list of recipes, the ids of every product involved and of the item
 * under each product's "recipes" element. It walks the nested "prod" children recursively through
 * the products table. Ids are appended depth-first to lists owned by the caller, and none are
 * removed as duplicates.
 */
using System.Collections.Generic;
using System.Xml;
using utils;

namespace kitchenLib
{
	public static class KitchenParsingHelper
	{
		public static void createProductsIdsForRecipe(string recipeId, Dictionary<string, XmlNode> products,
			List<int> outProdIds,
			List<int> outTechIds)
		{
			// The indexer throws KeyNotFoundException when recipeId is not in products.
			createProductsIdsVector(new Dictionary<string, XmlNode> { { recipeId, products[recipeId] } }, products,
				outProdIds, outTechIds);
		}

		public static void createProductsIdsForRecipes(List<XmlNode> recipes, Dictionary<string, XmlNode> products,
			List<int> outProdIds,
			List<int> outTechIds)
		{
			Dictionary<string, XmlNode> recipesIds = new Dictionary<string, XmlNode>();

			for (int i = 0; i < recipes.Count; i++)
			{
				string recipeId = XmlDataAdapter.attrAsString(recipes[i], "id");
				XmlNode prod = null;

				// Recipes sharing an id collapse into one entry, so that product is walked once.
				if (products.TryGetValue(recipeId, out prod)) recipesIds[recipeId] = prod;
				else
					throw new System.Collections.Generic.KeyNotFoundException("Recipe id " + recipeId + " not found in products!");
			}

			createProductsIdsVector(recipesIds, products, outProdIds, outTechIds);
		}

		private static void createProductsIdsVector(Dictionary<string, XmlNode> recipesIds,
			Dictionary<string, XmlNode> products, List<int> outProdIds, List<int> outTechIds)
		{
			foreach (var id in recipesIds)
			{
				outProdIds.Add(XmlDataAdapter.attrAsInt(id.Value , "id", false));

				// Looks the product up again by its id attribute and takes its child "recipes"
				// element, which is null when the product has none.
				XmlElement recipes = products[XmlDataAdapter.attrAsString(id.Value, "id")]["recipes"];

				if (recipes != null)
				{
					outTechIds.Add(XmlDataAdapter.attrAsInt(recipes["item"], "id", false));

					List<XmlNode> innerRecipes = XmlDataAdapter.getChildrenOfType(recipes,
						"prod");
					Dictionary<string, XmlNode> innerRecipesIds = XmlDataAdapter.asDictionary(innerRecipes, "id");

					if (innerRecipesIds.Count > 0)
					{
						// Each nested prod is resolved through products in the next call, so its
						// own recipes are expanded too.
						createProductsIdsVector(innerRecipesIds, products, outProdIds, outTechIds);
					}
				}
			}
		}
	}
}
