/*
 * Maps a rating to a rank title, checking strict thresholds from the highest down.
 */
using System;

public static class RankingSelector
{
	public static String GetRanking(int elo)
	{
		// Bounds are exclusive: 2800 gives "Demigod" and 2801 gives "God of Fight". Anything of
		// 1400 or below returns "Worm".
		if (elo > 2800)
		{
			return "God of Fight";
		}
		else if (elo > 2700)
		{
			return "Demigod";
		}
		else if (elo > 2600)
		{
			return "FleshHound";
		}
		else if (elo > 2500)
		{
			return "Demolisher";
		}
		else if (elo > 2400)
		{
			return "Iron Fist";
		}
		else if (elo > 2200)
		{
			return "Veteran";
		}
		else if (elo > 2000)
		{
			return "Pro";
		}
		else if (elo > 1800)
		{
			return "Fighter";
		}
		else if (elo > 1600)
		{
			return "Cadet";
		}
		else if (elo > 1400)
		{
			return "Noob";
		}

		return "Worm";
	}
}
