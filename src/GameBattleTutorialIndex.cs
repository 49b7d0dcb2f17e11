/// <summary>
/// The main tutorial index saved when a battle tutorial ends early: the step after the one played.
/// </summary>
public enum GameBattleTutorialIndex
{
	Single1Complete = (int)Tutorial.ReEmploy,
	Single2Complete = (int)Tutorial.PreMulti,
	MultiplayComplete = (int)Tutorial.Ending,
}
