using UnityEngine;

/// <summary>
/// ring component that holds ring type, colour, sprite
/// </summary>
public class Ring : MonoBehaviour
{
    public RingType RingType;
    public RingColor RingColor;
    public SpriteRenderer Sprite;

    public void SetColor(RingColor color)
    {
        RingColor = color;
        // RingSprites is indexed by type, then by the colour's integer value, so RingColor order
        // must match each sprite list.
        Sprite.sprite = MonoSingleton<AssetManager>.Instance.RingSprites[RingType][(int) RingColor];
    }
}
