/// <summary>
/// Names the sound effects that SoundPlayer loads and plays.
/// </summary>
public enum SoundId
{
    TilePlacement,
    ButtonClick,
    PackOpening,
    PackError
}
