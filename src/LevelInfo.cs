using System.Collections.Generic;

/// <summary>
/// What the info box shows of one level: its name and its weapons, pickups, enemies and bosses.
/// </summary>
public class LevelInfo
{
	public class Item
	{
		public string name;
		public string desc;
		/// <summary>
		/// The key of the item's picture in the info box's texture map.
		/// </summary>
		public string texture;
	}

	public string levelName;
	public List<Item> weaponList = new List<Item>();
	public List<Item> pickupList = new List<Item>();
	public List<Item> enemyList = new List<Item>();
	public List<Item> bossList = new List<Item>();

	public static Item getNewItem(string name, string desc, string pic)
	{
		Item item = new Item();
		item.name = name;
		item.desc = desc;
		item.texture = pic;
		return item;
	}
}
