// Stand-in for the game's Piece: a building piece's name and build menu category.
using UnityEngine;

public class Piece : MonoBehaviour
{
    public string m_name = "";
    public PieceCategory m_category;

    public enum PieceCategory
    {
        Misc,
        Crafting,
        BuildingWorkbench,
        BuildingStonecutter,
        Furniture,
        Food,
        Meads,
        Max
    }
}
