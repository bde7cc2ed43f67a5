// Working replacement for Jotunn's ItemManager: registers a custom item's prefab with the game and
// keeps the item, with its recipe.
using System.Collections.Generic;
using Jotunn.Entities;

namespace Jotunn.Managers
{
    public class ItemManager
    {
        public static ItemManager Instance { get; } = new ItemManager();

        public List<CustomItem> Items { get; } = new List<CustomItem>();

        public bool AddItem(CustomItem customItem)
        {
            Items.Add(customItem);
            ZNetScene.instance.m_prefabs.Add(customItem.ItemPrefab);
            return true;
        }
    }
}
