/*
 * Maps in-game leaderboard and achievement names to Google Play identifiers. Unknown names yield
 * an empty string, and a null argument throws because Equals is called on it.
 */
using System;


public class GooglePlayGameUtil {

	public static string LeaderBoardIdFromName(string name)
	{
		if(name.Equals("leaderboard_rank_totalstar")) return "YOUR_LEADERBOARD_ID_TOTALSTAR";

		return string.Empty;
	}
	
	public static string AchievementCodeFromId(string id)
	{
		if(id.Equals("star_accrue_collect1")) return "YOUR_ACHIEVEMENT_ID_STAR_1";
		if(id.Equals("star_accrue_collect2")) return "YOUR_ACHIEVEMENT_ID_STAR_2";
		if(id.Equals("star_accrue_collect3")) return "YOUR_ACHIEVEMENT_ID_STAR_3";
		if(id.Equals("dwarf_accrue_collect1")) return "YOUR_ACHIEVEMENT_ID_DWARF_1";
		if(id.Equals("dwarf_accrue_collect2")) return "YOUR_ACHIEVEMENT_ID_DWARF_2";
		if(id.Equals("dwarf_accrue_collect3")) return "YOUR_ACHIEVEMENT_ID_DWARF_3";
		if(id.Equals("decay_accrue_collect1")) return "YOUR_ACHIEVEMENT_ID_DECAY_1";
		if(id.Equals("decay_accrue_collect2")) return "YOUR_ACHIEVEMENT_ID_DECAY_2";
		if(id.Equals("decay_accrue_collect3")) return "YOUR_ACHIEVEMENT_ID_DECAY_3";

		return string.Empty;
	}

}
