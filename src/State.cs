/// <summary>
/// The game's screens. GameManager loads the scene of each but the zero value, Information, which
/// its currentState starts at.
/// </summary>
public enum State
{
    Information,
    Configuration,
    Game,
    Win,
    Lost
}
