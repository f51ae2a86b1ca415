namespace IsaGarden
{
	// The voice lines of Isa's Garden: clip names under Audio/VO (GBW_IG_70 is the new-garden line Isa says herself).
	public static class Constants
	{
		public static string VO_GenericIntro = "GBW_IG_03";
		public static string VO_PlayAgain = "GBW_IG_04";

		// "Can you find the packet with N seeds?", N = 1..10, in English and with the Spanish number.
		public static string[] VO_FindNumber_ARR = new string[] { "GBW_IG_05", "GBW_IG_06", "GBW_IG_07", "GBW_IG_08", "GBW_IG_09", "GBW_IG_10", "GBW_IG_11", "GBW_IG_12", "GBW_IG_13", "GBW_IG_14" };
		/// <summary>
		/// Same order as VO_FindNumber_ARR: entry i asks for i + 1 seeds.
		/// </summary>
		public static string[] VO_FindNumberSpanish_ARR = new string[] { "GBW_IG_15", "GBW_IG_16", "GBW_IG_17", "GBW_IG_18", "GBW_IG_19", "GBW_IG_20", "GBW_IG_21", "GBW_IG_22", "GBW_IG_23", "GBW_IG_24" };
		public static string[] VO_WrongAnswer_ARR = new string[] { "GBW_IG_25", "GBW_IG_26", "GBW_IG_27" };

		public static string[] VO_FlowersGrowOne_ARR = new string[] { "GBW_IG_28", "GBW_IG_29", "GBW_IG_30" };
		public static string[] VO_FlowersGrow_ARR = new string[] { "GBW_IG_31", "GBW_IG_32", "GBW_IG_33" };
		public static string VO_BudInstruxOne = "GBW_IG_34";
		public static string VO_BudsInstrux = "GBW_IG_35";

		// Counting while the buds bloom: "one", "two"... and the last one said as the total ("three!").
		public static string[] VO_Count_ARR = new string[] { "GBW_IG_36", "GBW_IG_37", "GBW_IG_38", "GBW_IG_39", "GBW_IG_40", "GBW_IG_41", "GBW_IG_42", "GBW_IG_43", "GBW_IG_44", "GBW_IG_45" };
		public static string[] VO_CountEnd_ARR = new string[] { "GBW_IG_46", "GBW_IG_47", "GBW_IG_48", "GBW_IG_49", "GBW_IG_50", "GBW_IG_51", "GBW_IG_52", "GBW_IG_53", "GBW_IG_54", "GBW_IG_55" };
		public static string[] VO_CountSpanish_ARR = new string[] { "GBW_IG_56", "GBW_IG_57", "GBW_IG_58", "GBW_IG_59", "GBW_IG_60", "GBW_IG_61", "GBW_IG_62", "GBW_IG_63", "GBW_IG_64", "GBW_IG_65" };
		/// <summary>
		/// These are numbered 71-80, not on from 66, because GBW_IG_66 to 70 are already the tap
		/// and new-garden lines below.
		/// </summary>
		public static string[] VO_CountSpanishEnd_ARR = new string[] { "GBW_IG_71", "GBW_IG_72", "GBW_IG_73", "GBW_IG_74", "GBW_IG_75", "GBW_IG_76", "GBW_IG_77", "GBW_IG_78", "GBW_IG_79", "GBW_IG_80" };

		public static string VO_TapFlowers_Instrux = "GBW_IG_66";
		public static string VO_TapDoneInstrux = "GBW_IG_67";
		/// <summary>
		/// GBW_IG_81-83 come after the Spanish count-end clips, so clip numbers do not follow the
		/// order of the lines here.
		/// </summary>
		public static string[] VO_TapFlowersPayoffs_ARR = new string[] { "GBW_IG_81", "GBW_IG_82", "GBW_IG_83" };
		public static string[] VO_NewGarden_ARR = new string[] { "GBW_IG_68", "GBW_IG_69", "GBW_IG_70" };
	}
}
