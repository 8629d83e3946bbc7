/// <summary>
/// The equip slots; ModelHandler and SaveData index them as int, 0 to 39.
/// </summary>
public enum EquipPosition
{
    Hair,
    Hat,
    UpperCloth,
    MiddleCloth,
    LowerCloth,
    Shoe,
    Socks,
    BraceletLeft,
    BraceletRight,
    Earring,
    Glasses,
    Necklace,
    NeckKara,
    Background,
    Skin,
    Eyebrow,
    Mascara,
    Eyeshadow,
    EyeshadowColor,
    Cheek,
    CheekColor,
    Lens,
    Lips,
    Tatoo,
    Ear,
    UnderWear,
    Facial,
    Animation,
    Eyeball
}
