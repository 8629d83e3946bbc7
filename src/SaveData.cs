/*
 * Holds the saved appearance as a lazily created singleton. Instance calls Load once and keeps the
 * result for the rest of the run. GetItemState hands out per-position ItemState objects, creating
 * them on demand. ItemTypeToPos maps the item type strings used by the style tables to
 * EquipPosition, which is the key of itemStates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The saved look: the item equipped at each position and the palette indices, read from
/// SaveData.json in Application.persistentDataPath on first use.
/// </summary>
public class SaveData
{
    /// <summary>
    /// Null until the first read of Instance; after that the same object is returned, so a later
    /// change to the file on disk is not picked up.
    /// </summary>
    private static SaveData instance;

    /// <summary>
    /// A position with no entry gets one from GetItemState; the loaded file may hold only some
    /// positions.
    /// </summary>
    public Dictionary<EquipPosition, ItemState> itemStates = new Dictionary<EquipPosition, ItemState>();
    public int HairPaletteIndex;
    public int BrowPaletteIndex;

    public static SaveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load(Path.Combine(Application.persistentDataPath, "SaveData.json"));
            }
            return instance;
        }
    }

    internal static SaveData Load(string path)
    {
        // A missing file gives defaults: an empty itemStates and both palette indices at 0.
        if (!File.Exists(path))
        {
            return new SaveData();
        }
        // Json.NET fills only the keys present in the file, so a field the file lacks keeps its
        // initializer; for example, itemStates stays an empty dictionary.
        return JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(path));
    }

    /// <summary>
    /// Never null: an empty slot gets a new ItemState, kept so that later changes stay saved.
    /// </summary>
    public ItemState GetItemState(EquipPosition pos)
    {
        ItemState state;
        if (!itemStates.TryGetValue(pos, out state))
        {
            state = new ItemState();
            // A second call for the same position returns this same object.
            itemStates[pos] = state;
        }
        return state;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "Hair" throws while "hair" maps. "shirts" and
    /// "onepiece" both map to UpperCloth and so share one ItemState. An unknown string throws
    /// ArgumentException naming the type.
    /// </summary>
    public static EquipPosition ItemTypeToPos(string itemType)
    {
        switch (itemType)
        {
            case "hair": return EquipPosition.Hair;
            case "hat": return EquipPosition.Hat;
            case "shirts":
            case "onepiece": return EquipPosition.UpperCloth;
            case "cloths": return EquipPosition.MiddleCloth;
            case "skirts": return EquipPosition.LowerCloth;
            case "shoes": return EquipPosition.Shoe;
            case "socks": return EquipPosition.Socks;
            case "left_bracelet": return EquipPosition.BraceletLeft;
            case "right_bracelet": return EquipPosition.BraceletRight;
            case "earring": return EquipPosition.Earring;
            case "glasses": return EquipPosition.Glasses;
            case "necklace": return EquipPosition.Necklace;
            case "neck_kara": return EquipPosition.NeckKara;
            case "bg": return EquipPosition.Background;
            case "skin": return EquipPosition.Skin;
            case "eyebrow": return EquipPosition.Eyebrow;
            case "mascara": return EquipPosition.Mascara;
            case "eyeshadow": return EquipPosition.Eyeshadow;
            // These two keys are camelCase, unlike the rest, and must match exactly.
            case "eyeshadowColor": return EquipPosition.EyeshadowColor;
            case "cheek": return EquipPosition.Cheek;
            case "cheekColor": return EquipPosition.CheekColor;
            case "lens": return EquipPosition.Lens;
            case "lips": return EquipPosition.Lips;
            case "tatoo": return EquipPosition.Tatoo;
            case "ear": return EquipPosition.Ear;
            case "underwear": return EquipPosition.UnderWear;
            case "facial": return EquipPosition.Facial;
            case "animation": return EquipPosition.Animation;
            case "eyeball": return EquipPosition.Eyeball;
            default: throw new ArgumentException("Unknown item type : " + itemType);
        }
    }
}
