/// <summary>
/// Marks the in-game GUI (GameGUI). No member is called through it.
/// </summary>
public interface IGameGUI
{
}
