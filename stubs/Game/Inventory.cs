// Stand-in for the game's Inventory: a grid of 8 by 4 slots; row 0 is the hotbar.
public class Inventory
{
    private readonly ItemDrop.ItemData[,] m_slots = new ItemDrop.ItemData[8, 4];

    /// <summary>Puts the item in the slot, moving it there if it is already in the inventory.</summary>
    public void AddItem(ItemDrop.ItemData item, int x, int y)
    {
        Take(item);
        m_slots[x, y] = item;
    }

    public ItemDrop.ItemData GetItemAt(int x, int y)
    {
        return m_slots[x, y];
    }

    public void RemoveOneItem(ItemDrop.ItemData item)
    {
        item.m_stack--;
        if (item.m_stack <= 0)
        {
            Take(item);
        }
    }

    private void Take(ItemDrop.ItemData item)
    {
        for (int x = 0; x < 8; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                if (m_slots[x, y] == item)
                {
                    m_slots[x, y] = null;
                }
            }
        }
    }
}
