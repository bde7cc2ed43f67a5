// Stand-in for the game's ItemDrop: an item prefab's component, with the item's data.
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public ItemData m_itemData = new ItemData();

    /// <summary>A cloned prefab gets its own item data, shared part included, as Unity's copy gives it.</summary>
    protected internal override Component Copy()
    {
        var copy = (ItemDrop)base.Copy();
        copy.m_itemData = m_itemData.Clone();
        copy.m_itemData.m_shared = m_itemData.m_shared.Clone();
        return copy;
    }

    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public int m_stack = 1;

        /// <summary>A copy of this item that shares its SharedData, as items of one kind do.</summary>
        public ItemData Clone()
        {
            return (ItemData)MemberwiseClone();
        }

        /// <summary>What all items of one kind have in common.</summary>
        public class SharedData
        {
            public string m_name = "";
            public string m_description = "";
            public Sprite[] m_icons = new Sprite[0];
            public float m_food;
            public float m_foodStamina;
            public float m_foodEitr;
            public float m_foodBurnTime;
            public float m_foodRegen;
            public float m_foodEatAnimTime;

            internal SharedData Clone()
            {
                return (SharedData)MemberwiseClone();
            }
        }
    }
}
