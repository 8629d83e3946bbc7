/*
 * Checks the rules beneath the scene without building it: how item type strings map to equip
 * slots, how StyleDB lookups need a matching index and type, and how SaveData loads a JSON file or
 * starts empty when the file is missing.
 */
using System;
using System.IO;
using Xunit;

// SaveData, StyleDB and the scene are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    [Fact]
    public void ItemTypeToPosMapsTheTypesAndRefusesAnUnknownOne()
    {
        Assert.Equal(EquipPosition.UpperCloth, SaveData.ItemTypeToPos("shirts"));
        Assert.Equal(EquipPosition.UpperCloth, SaveData.ItemTypeToPos("onepiece"));
        Assert.Equal(EquipPosition.LowerCloth, SaveData.ItemTypeToPos("skirts"));
        Assert.Equal(EquipPosition.BraceletLeft, SaveData.ItemTypeToPos("left_bracelet"));
        Assert.Equal(EquipPosition.EyeshadowColor, SaveData.ItemTypeToPos("eyeshadowColor"));
        // An unknown type throws an ArgumentException whose message names the type.
        Assert.Contains("brow", Assert.Throws<ArgumentException>(() => SaveData.ItemTypeToPos("brow")).Message);
    }

    [Fact]
    public void GetItemDBNeedsIndexAndType()
    {
        Assert.Equal("Hair_34", StyleDB.GetItemDB(34, "hair").prefab_name);
        Assert.Equal("Shirts_01", StyleDB.GetItemDB(1, "shirts").prefab_name);
        // Index 34 exists as hair, so a null here shows that the type must match as well as the
        // index.
        Assert.Null(StyleDB.GetItemDB(34, "hat"));
        Assert.Null(StyleDB.GetItemDB(-1, "hair"));
    }

    [Fact]
    public void SaveDataReadsTheFileOrStartsEmpty()
    {
        string path = Path.GetTempFileName();
        // Only the Hair slot is in the file, so every other slot is expected to keep its default
        // ID of -1.
        File.WriteAllText(path, "{ \"HairPaletteIndex\": 1, \"BrowPaletteIndex\": 1, \"itemStates\": { \"Hair\": { \"equipItemID\": 34, \"equipItemType\": \"hair\" } } }");
        SaveData saved = SaveData.Load(path);
        File.Delete(path);
        Assert.Equal(34, saved.GetItemState(EquipPosition.Hair).equipItemID);
        Assert.Equal("hair", saved.GetItemState(EquipPosition.Hair).equipItemType);
        Assert.Equal(1, saved.HairPaletteIndex);
        Assert.Equal(1, saved.BrowPaletteIndex);
        Assert.Equal(-1, saved.GetItemState(EquipPosition.Hat).equipItemID);

        // The file was deleted above, so this load reads a missing path and must give defaults.
        // GetItemState must also return the same object on each call, so writes made through it
        // persist.
        SaveData empty = SaveData.Load(path);
        Assert.Equal(-1, empty.GetItemState(EquipPosition.UnderWear).equipItemID);
        Assert.Equal(0, empty.HairPaletteIndex);
        Assert.Same(empty.GetItemState(EquipPosition.Skin), empty.GetItemState(EquipPosition.Skin));
    }
}
