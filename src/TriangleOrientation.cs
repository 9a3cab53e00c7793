/// <summary>
/// Whether a triangle points up or down; Skin uses Down to pick the lower two sprite-sheet
/// variants.
/// </summary>
public enum TriangleOrientation
{
    Up,
    Down
}
