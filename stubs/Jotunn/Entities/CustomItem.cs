// Working replacement for Jotunn's CustomItem: a clone of a game item prefab with its own item data,
// named and described by its ItemConfig, which also keeps its recipe.
using Jotunn.Configs;
using Jotunn.Managers;
using UnityEngine;

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public CustomItem(string name, string basePrefabName, ItemConfig itemConfig)
        {
            ItemPrefab = Object.Instantiate(PrefabManager.Instance.GetPrefab(basePrefabName));
            ItemPrefab.name = name;
            ItemDrop = ItemPrefab.GetComponent<ItemDrop>();
            ItemDrop.m_itemData.m_shared.m_name = itemConfig.Name;
            ItemDrop.m_itemData.m_shared.m_description = itemConfig.Description;
            Recipe = itemConfig;
        }

        public GameObject ItemPrefab { get; }

        public ItemDrop ItemDrop { get; }

        public ItemConfig Recipe { get; }
    }
}
