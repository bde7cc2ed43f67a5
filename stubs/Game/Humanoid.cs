// Stand-in for the game's Humanoid: a character that carries an inventory and uses items.
using System.Runtime.CompilerServices;
using UnityEngine;

public class Humanoid : MonoBehaviour
{
    public Inventory m_inventory = new Inventory();
    public bool m_dead;

    public Inventory GetInventory()
    {
        return m_inventory;
    }

    public bool IsDead()
    {
        return m_dead;
    }

    /// <summary>
    /// The game's own use of an item, plainly: the items here have no use of their own, so the
    /// game asks what to use it on and keeps it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UseItem(Inventory inventory, ItemDrop.ItemData item, bool fromInventoryGui)
    {
        Message(MessageHud.MessageType.Center, Localization.instance.Localize("$msg_useonwhat", Localization.instance.Localize(item.m_shared.m_name)));
    }

    /// <summary>Prints the line that the HUD would show.</summary>
    public void Message(MessageHud.MessageType type, string text)
    {
        System.Console.WriteLine("[HUD " + type + "] " + text);
    }
}
