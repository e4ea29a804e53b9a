/// <summary>
/// A round controller (GameManager, TutorialManager): the frame counters players and abilities read.
/// </summary>
public interface IGameManager
{
	int getLocalFrame();

	int getServerFrame();
}
