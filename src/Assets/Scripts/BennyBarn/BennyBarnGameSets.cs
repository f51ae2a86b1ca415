namespace BennyBarn
{
	public partial class BennyBarnGame
	{
		// The piglets are kept in runs, one run per stall: piglets index1 .. index2 of the list belong to stall 'stall'.
		// Each stall is a set of its own, so the set that stall 'stall' belongs to is the stall itself.
		private int disjointSetFind(int stall, int index1, int index2)
		{
			if (stall < 0 || stall >= noOfStalls)
				return -1;
			return stall;
		}
	}
}
