/*
 * Holds what is equipped at one position: an item type string and an item ID, where ID -1 with an
 * empty type means nothing is equipped. Two colours are exposed through properties, and position
 * and rotation stay private.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ItemState
{
    public string equipItemType;
    public int equipItemID;

    Color color1 = Color.clear;
    Color color2 = Color.clear;

    Vector3 position = Vector3.zero;
    Quaternion rot = Quaternion.identity;
    #region constructor
    public ItemState()
    {
        // -1 is the empty marker that ModelHandler checks before removing or re-attaching an item.
        equipItemID = -1;
        equipItemType = string.Empty;
    }
    public ItemState(int _itemID, string _itemType)
    {
        equipItemID = _itemID;
        equipItemType = _itemType;
    }
    #endregion

    #region property
    public Color Color1
    {
        get { return color1; }
        set { color1 = value; }
    }

    public Color Color2
    {
        get { return color2; }
        set { color2 = value; }
    }
    #endregion
}
