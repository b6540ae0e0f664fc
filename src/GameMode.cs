/// <summary>
/// TitleMenu parses mode names into this; Default must stay first.
/// </summary>
public enum GameMode
{
	Default,
	PvP_Duel
}
