// Benny's Barn rests on the rhyme families of WordCreator: a word belongs to its own family only, and a new word is not one already used.
using System.Collections.Generic;
using BennyBarn;
using Xunit;

public class WordCreatorTests
{
	[Fact]
	public void AWordRhymesOnlyWithItsOwnFamily()
	{
		WordCreator words = new WordCreator();
		Assert.True(words.IsWordOfType("HAT", "AT"));
		Assert.False(words.IsWordOfType("HAT", "AN"));
		Assert.True(words.TypeHasSameVowelAs("AT", "AN"));
		Assert.False(words.TypeHasSameVowelAs("AT", "OT"));
	}

	[Fact]
	public void ARandomWordOfAFamilySkipsTheWordsAlreadyShown()
	{
		WordCreator words = new WordCreator();
		List<string> shown = new List<string> { "BUN", "FUN", "RUN" };
		// With BUN, FUN and RUN shown, SUN is the only answer expected; twenty draws keep a lucky
		// pick from passing.
		for (int i = 0; i < 20; i++) Assert.Equal("SUN", words.GetRandomWordOfType("UN", shown));
	}
}
