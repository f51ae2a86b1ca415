namespace BennyBarn
{
	// The phases of a Benny's Barn visit.
	public enum GameState
	{
		NONE,
		TUTORIAL,
		PRESENTATION,
		PLAY_ROLL,
		PLAY_DRAG,
		END,
		PIG_INTERACT,
		OFF
	}
}
