/*
 * Defines one row class per table in StyleDB.json and a static class that loads them. The static
 * constructor runs on the first touch of StyleDB. It parses the text asset and converts each named
 * JSON array into a list, and every later call only queries those lists. GetItemDB looks up an
 * item row by index and type, while IsTextureType and IsColorType classify item type strings, with
 * "skin" in both.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// ToObject maps JSON keys onto these public fields by name, so a field renamed here no longer
/// receives its column.
/// </summary>
public class ItemDB
{
    public int index;
    public string type;
    public string prefab_name;
    public string tex_name;
    public string color;
    public float offset_y;
    // -1 links nothing; another index puts on that item of add_type_1 too; -2 hides the model at add_type_1.
    public int add_index_1 = -1;
    public string add_type_1;
}

public class EyeballDB
{
    public int index;
    public float tiling_x;
    public float tiling_y;
    public float offset_x;
    public float offset_y;
}

public class ExpressionDB
{
    public int index;
    public int eye;
    public float eye_value;
    public int eyebrow;
    public float eyebrow_value;
    public int eyelashes;
    public float eyelashes_value;
    public int mouth;
    public float mouth_value;
}

public class PaletteDB
{
    public int index;
    public string hair_color;
    public string hair_color2;
    public string hair_rimColor;
    public string hair_specularColor;
    public string brow_color;
}

public class CameraDB
{
    public int index;
    public float pos_x1;
    public float pos_y1;
    public float pos_z1;
    public float orbiterHeight1_y;
    public float modelHeight1_y;
    public float pos_x2;
    public float pos_y2;
    public float pos_z2;
    public float orbiterHeight2_y;
    public float modelHeight2_y;
}

/// <summary>
/// The game's tables, read once from Resources/StyleDB.json.
/// </summary>
public static class StyleDB
{
    public static List<ItemDB> Items;
    public static List<EyeballDB> Eyeballs;
    public static List<ExpressionDB> Expressions;
    public static List<PaletteDB> Palettes;
    public static List<CameraDB> CameraSettings;

    /// <summary>
    /// A missing asset makes .text throw, and a missing table name makes db[...] null and its
    /// ToObject call throw. Either failure leaves the type unusable, and every later use of StyleDB
    /// throws TypeInitializationException.
    /// </summary>
    static StyleDB()
    {
        JObject db = JObject.Parse(Resources.Load<TextAsset>("StyleDB").text);
        Items = db["Items"].ToObject<List<ItemDB>>();
        Eyeballs = db["Eyeballs"].ToObject<List<EyeballDB>>();
        Expressions = db["Expressions"].ToObject<List<ExpressionDB>>();
        Palettes = db["Palettes"].ToObject<List<PaletteDB>>();
        CameraSettings = db["CameraSettings"].ToObject<List<CameraDB>>();
    }

    public static ItemDB GetItemDB(int itemID, string itemType)
    {
        // A linear search that returns the first row matching both index and type, or null when
        // none does. Matching on type keeps rows of other types that have the same index apart.
        return Items.Find(elem => { return elem.index == itemID && elem.type == itemType; });
    }

    /// <summary>
    /// "skin" is both a texture and a color type, while "eyeshadowColor" and "cheekColor" are color
    /// types only; any type not listed, such as "hair", gives false.
    /// </summary>
    public static bool IsTextureType(string itemType)
    {
        switch (itemType)
        {
            case "skin":
            case "eyebrow":
            case "mascara":
            case "eyeshadow":
            case "cheek":
            case "lens":
            case "lips":
            case "tatoo":
            case "ear":
            case "underwear":
                return true;
        }
        return false;
    }

    /// <summary>
    /// An unknown or null type gives false rather than throwing.
    /// </summary>
    public static bool IsColorType(string itemType)
    {
        switch (itemType)
        {
            case "skin":
            case "eyeshadowColor":
            case "cheekColor":
                return true;
        }
        return false;
    }
}
