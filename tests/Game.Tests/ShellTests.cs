// The app shell from the player: start (loading, Splash, Title), player select and its profiles, parent guide, credits, privacy pages and the exit popup.
using Xunit;

/// <summary>
/// Checks the app shell by running the player as a subprocess through PlayerRun.Run with a
/// newline-separated script, then searching its printed log for markers such as [sound], [popup],
/// [saved], [web] and [show]. ToPlayerSelect and CreateProfile are script fragments that tests join
/// in front of their own commands. Order is checked through marker positions: IndexOf finds the
/// first occurrence, and a slice from LastIndexOf("[show]\n") is the screen at the end of the
/// script. A test that must outlive a restart passes one NewDataDir folder to several runs, while
/// every other run gets its own empty folder.
/// </summary>
public class ShellTests
{
	/// <summary>
	/// The three-second wait lets the title become tappable; the first test shows that a tap sent
	/// before then is ignored.
	/// </summary>
	const string ToPlayerSelect = "wait 3\nclick UI Root/Title/PlayButton\nwait 2\n";

	/// <summary>
	/// Tapping an empty slot opens the name popup, and Done saves the typed name; the one-second
	/// waits let each popup open and close before the next command.
	/// </summary>
	static string CreateProfile(string slot, string name)
	{
		return "click UI Root/PlayerSelect/" + slot + "\nwait 1\ntype " + name + "\nclick ProfilePopup/Window/DoneButton\nwait 1\n";
	}

	[Fact]
	public void StartShowsTheLoadingScreenThenTitleWithItsMusicAndTheUnseenTitleTakesNoTap()
	{
		// The tap comes with no wait, while the loading screen is still up, so the last show must
		// still hold PlayButton.
		string output = PlayerRun.Run("show\nclick UI Root/Title/PlayButton\nwait 3\nshow");
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("[sound] intro_menu", output);
		int first = output.IndexOf("[show]");
		// This slice runs from the first [show] to the first "[show] popups", so it covers only
		// the scene part of the opening screen.
		Assert.Contains("UILoading(Clone)", output.Substring(first, output.IndexOf("[show] popups") - first));
		Assert.Contains("[sound] title screen", output);
		string title = output.Substring(output.LastIndexOf("[show]\n"));
		Assert.Contains("PlayButton", title);
		Assert.DoesNotContain("UILoading(Clone)", title);
		Assert.DoesNotContain("Logo", title);
	}

	[Fact]
	public void PlayLeadsToPlayerSelectWithItsMusicAndTutorial()
	{
		string output = PlayerRun.Run(ToPlayerSelect + "show");
		Assert.Contains("[sound] intro_menu", output);
		Assert.Contains("[sound] GBW_SI_01", output);
		string shown = output.Substring(output.LastIndexOf("[show]\n"));
		Assert.Contains("Profile4", shown);
		Assert.DoesNotContain("PlayButton", shown);
	}

	[Fact]
	public void AProfileIsSavedSelectedAndDeletedAcrossRestarts()
	{
		string data = PlayerRun.NewDataDir();
		// The same data folder is used by all four runs, so each one starts from what the previous
		// run saved.
		string created = PlayerRun.Run(ToPlayerSelect + CreateProfile("Profile1", "Sam") + "show", data);
		Assert.Contains("[saved] profile0", created);
		Assert.Contains("StartButton", created.Substring(created.LastIndexOf("[show]\n")));

		// restarted: the name is there; No keeps it
		string kept = PlayerRun.Run(ToPlayerSelect + "show\nclick UI Root/PlayerSelect/Profile1\nwait 1\nclick UI Root/PlayerSelect/DeleteButton\nwait 1\nclick AreYouPopup/Window/NoButton\nwait 1\nshow", data);
		// Searching from the first [show] checks the name right after the restart, before the
		// delete is tried.
		Assert.Contains("label=\"Sam\"", kept.Substring(kept.IndexOf("[show]\n")));
		Assert.Contains("[popup] AreYouPopup shown", kept);
		Assert.Contains("[sound] GBW_SI_08", kept);
		Assert.Contains("label=\"Sam\"", kept.Substring(kept.LastIndexOf("[show]\n")));

		// Yes erases it, for good
		PlayerRun.Run(ToPlayerSelect + "click UI Root/PlayerSelect/Profile1\nwait 1\nclick UI Root/PlayerSelect/DeleteButton\nwait 1\nclick AreYouPopup/Window/YesButton\nwait 1", data);
		string gone = PlayerRun.Run(ToPlayerSelect + "show", data);
		Assert.DoesNotContain("label=\"Sam\"", gone);
	}

	[Fact]
	public void AnEmptyNameLeavesTheSlotEmpty()
	{
		// Done is tapped without typing anything first.
		string output = PlayerRun.Run(ToPlayerSelect + "click UI Root/PlayerSelect/Profile2\nwait 1\nclick ProfilePopup/Window/DoneButton\nwait 1\nshow");
		Assert.Contains("[popup] ProfilePopup hidden", output);
		Assert.DoesNotContain("[saved]", output);
		Assert.DoesNotContain("StartButton", output.Substring(output.LastIndexOf("[show]\n")));
	}

	[Fact]
	public void ANameIsCutToSevenLetters()
	{
		string output = PlayerRun.Run(ToPlayerSelect + CreateProfile("Profile3", "Alexandra") + "show");
		// "Alexandra" has nine letters; only the first seven, "Alexand", are kept on the label.
		Assert.Contains("label=\"Alexand\"", output);
	}

	[Fact]
	public void TheParentGuideOpensAndClosesBackToWorkingButtons()
	{
		string output = PlayerRun.Run("wait 3\nclick UI Root/Title/ParentGuideButton\nwait 1\nclick ParentGuidePopup/Window/CloseButton\nwait 1\nclick UI Root/Title/PlayButton\nwait 2");
		Assert.Contains("[popup] ParentGuidePopup shown", output);
		Assert.Contains("[popup] ParentGuidePopup hidden", output);
		// This sound only comes after Play reaches player select, so it proves the buttons work
		// again once the popup has closed.
		Assert.Contains("[sound] intro_menu", output);
	}

	[Fact]
	public void TheCreditsAreBuiltFromTheirDataFile()
	{
		string output = PlayerRun.Run("wait 3\nclick UI Root/Title/InfoButton\nwait 1\nshow\nclick CreditPopup/Window/CloseButton\nwait 1");
		Assert.Contains("[popup] CreditPopup shown", output);
		Assert.Contains("credits_logo  sprite=credits_logo", output);
		Assert.Contains("Label  label=\"Special Thanks\"", output);
		Assert.Contains("CopyLabel  label=\"The Go, Boots, Go! team\"", output);
		Assert.Contains("[popup] CreditPopup hidden", output);
	}

	[Fact]
	public void ThePrivacyPagesOpenInTheWebViewOneAfterTheOther()
	{
		string output = PlayerRun.Run("wait 3\nclick UI Root/Title/PrivacyButton\nwait 1\nclick PrivacyPopup/Window/PrivacyPolicyButton\nwait 1\nclick PrivacyPopup/Window/EulaButton\nwait 1\nclick PrivacyPopup/Window/CloseButton\nwait 1");
		Assert.Contains("[popup] PrivacyPopup shown", output);
		Assert.Contains("[web] PRIVACY POLICY: PRIVACY POLICY", output);
		Assert.Contains("[web] END USER LICENSE AGREEMENT: END USER LICENSE AGREEMENT", output);
		Assert.Contains("[popup] PrivacyPopup hidden", output);
	}

	[Fact]
	public void ThePrivacyPopupOpensOnTheTitleBeforeItsTutorialStarts()
	{
		// Only two seconds are waited here, one less than ToPlayerSelect, so the popup opens
		// earlier than in the other tests.
		string output = PlayerRun.Run("wait 2\nclick UI Root/Title/PrivacyButton\nwait 1\nclick PrivacyPopup/Window/PrivacyPolicyButton\nwait 1");
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("[popup] PrivacyPopup shown", output);
		Assert.Contains("[web] PRIVACY POLICY", output);
	}

	[Fact]
	public void TheBackKeyPausesUntilNoAndQuitsOnYes()
	{
		// on player select the tutorial stays silent while the exit popup is up
		string output = PlayerRun.Run(ToPlayerSelect + "key escape\nwait 15\nclick ExitPopup(Clone)/NoButton\nwait 5\nkey escape\nwait 1\nclick ExitPopup(Clone)/YesButton\nwait 1\nshow");
		int shown = output.IndexOf("[popup] ExitPopup shown");
		int hidden = output.IndexOf("[popup] ExitPopup hidden");
		Assert.True(shown > 0 && hidden > shown);
		// The slice from the popup being shown up to the first GBW_SI_08 must not contain
		// GBW_SI_01; after the popup is hidden, both lines play.
		Assert.DoesNotContain("[sound] GBW_SI_01", output.Substring(shown, output.IndexOf("[sound] GBW_SI_08") - shown));
		Assert.Contains("[sound] GBW_SI_01", output.Substring(hidden));
		Assert.Contains("[sound] GBW_SI_07", output.Substring(hidden));
		// The output must end with [quit], so the show command after Yes adds nothing to it.
		Assert.EndsWith("[quit]", output.Trim());
	}

}
