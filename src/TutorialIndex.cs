/// <summary>
/// Tutorial indices numbered 0 to 5; Max, value 6, counts them.
/// </summary>
public enum TutorialIndex
{
	FirstDesc,
	Single3,
	Single4,
	Recovery,
	Recovery2,
	Start,

	Max
}
