/// <summary>
/// Ring colours, in the order of AssetManager's sprite arrays and colour lists.
/// </summary>
public enum RingColor
{
    Red,
    Yellow,
    Green,
    Blue,
    Purple,
    Orange
}
