/*
 * Reads dishes.xml once into a list with one DishXmlData per root child, and answers every lookup
 * from that list. Load must run before any lookup.
 */
using System.Collections.Generic;
using Engine.Cache;

namespace Xmls
{
	public class DishesXmlWrapper : XmlWrapper
	{
		private List<DishXmlData> _dishes;

		public DishesXmlWrapper(IFileCache fileCache) : base(fileCache, "dishes.xml")
		{
		}

		public void Load()
		{
			read();
			_dishes = new List<DishXmlData>();
			foreach (System.Xml.XmlNode node in root.ChildNodes)
			{
				_dishes.Add(new DishXmlData(node));
			}
		}

		public DishXmlData GetDishData(int id)
		{
			return _dishes.Find(x => x.Id == id);
		}

		public DishXmlData GetDishDataByIngridient(int id)
		{
			// Returns the first dish whose recipe contains the ingredient id.
			return _dishes.Find(x => x.Recipe.Contains(id));
		}

		public List<int> GetDishRecepiesById(int id)
		{
			return GetDishData(id).Recipe;
		}

		public List<DishXmlData> GetDishRecepiesByPlateId(int plateId)
		{
			return _dishes.FindAll(x => x.PlateId == plateId);
		}
	}
}
