namespace FireFlies
{
	// The voice lines of the Fire Flies (Bugga Bugga Bugs) that are not letters: clip names under Audio/VO.
	// The numbers are those GBW_BB_ leaves free beside the letter tables of FireFliesGame.
	public static class FireFliesGameDefinitions
	{
		public static string[] VO_Tutorial_ARR = new string[] { "GBW_BB_01", "GBW_BB_02", "GBW_BB_03" };

		public static string VO_Intro_Nontutorial = "GBW_BB_04";
		public static string VO_Matched4 = "GBW_BB_05";
		public static string VO_Matched6 = "GBW_BB_06";
		public static string VO_MatchAll = "GBW_BB_07";

		public static string VO_Timeout_L1 = "GBW_BB_34";
		public static string VO_Timeout_L2 = "GBW_BB_35";
		public static string VO_Timeout_L3 = "GBW_BB_36";
		public static string VO_Timeout_L4 = "GBW_BB_36";

		public static string VO_WaterShowIntro = "GBW_BB_89";
		public static string VO_WaterShowPrompt = "GBW_BB_116";
		public static string VO_DonePrompt = "GBW_BB_117";

		public static string VO_Wrong1 = "GBW_BB_118";
		public static string VO_Wrong2_L124 = "GBW_BB_119";
		public static string VO_Wrong2_L3 = "GBW_BB_120";
		public static string VO_Wrong3 = "GBW_BB_121";
		public static string VO_BugVO_Wrong = "GBW_BB_122";

		public static string[] VO_BugVO_Right_ARR = new string[] { "GBW_BB_123", "GBW_BB_124", "GBW_BB_125" };
		public static string[] VO_MatchPair_ARR = new string[] { "GBW_BB_126", "GBW_BB_127", "GBW_BB_128" };
	}
}
