using UnityEngine;

/// <summary>
/// Bonus points for beating a boss quickly.
/// </summary>
public class BonusScoreManager
{
	/// <summary>
	/// A fight of best measures or fewer earns maxPoints, one of worst measures or more earns
	/// minPoints, and the points fall evenly in between.
	/// </summary>
	public static int ApplyTimeBonusPoints(int measures, int best, int worst, int maxPoints, int minPoints)
	{
		float t = worst > best ? (float)(measures - best) / (worst - best) : (measures <= best ? 0 : 1);
		int bonus = Mathf.RoundToInt(Mathf.Lerp(maxPoints, minPoints, t));
		Debug.Log("Time bonus: " + bonus + " points for " + measures + " measures");
		TSGSystem.player.ModifyScore(bonus, true);
		return bonus;
	}
}
