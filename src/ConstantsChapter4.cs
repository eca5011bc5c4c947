/// <summary>
/// Shared integer constants: day-section indices zero to three and score values.
/// </summary>
public class ConstantsChapter4
{
	public const int MORNING = 0, MIDDAY = 1, SUNSET = 2, NIGHT = 3, LORD_SCORE = 50,
					 GENERAL_SCORE = 10, RESUPPLY_SCORE = 100, INSIDE_ACTION_COMPLETED_SCORE = 30, OUTSIDE_ACTION_COMPLETED_SCORE = 10;
}
