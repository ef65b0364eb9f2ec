/// <summary>
/// The two states a game can be in: Run or Over.
/// </summary>
public enum GameState
{
    Run,
    Over
}
