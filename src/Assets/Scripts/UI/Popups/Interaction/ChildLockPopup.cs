/*
 * Parental gate shown for IAPPopup. It displays three random digits as localized words and reports
 * to Owner whether the three number buttons pressed match them.
 */
using UnityEngine;
using System.Collections;

public class ChildLockPopup : PopupClass
{
	public IAPPopup Owner;

	[SerializeField] private UILabel inputText;
	[SerializeField] private UILabel numberText;

	private int currNum;
	private string correctAnswer;
	private string inputAnswer;
	/// <summary>
	/// Index i holds the localization key for digit i.
	/// </summary>
	private string[] numStrings = new string[]{"Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine"};

	/// <summary>
	/// Digits entered so far; currNum is the next slot to fill.
	/// </summary>
	private int[] enteredNums = new int[]{6, 6, 6};

	protected override void OnPopupCompleted()
	{
		base.OnPopupCompleted();
	}

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.CHILDLOCK;
		SetTransitionIn(false);
	}

	private IEnumerator Start()
	{
		while (!SceneManager.Instance.isReady) yield return null;
		
		gameObject.SetActive(false);
		
		yield return SceneManager.Instance.sync();
	}
	
	/* =================================== PUBLIC =================================== */
	
	public override void ShowPopup()
	{
		_isClose = false;
		SetTransitionIn(false);
		StartAlphaTransition(1.0f, true);

		CreateCorrectString();
		inputText.text = string.Empty;
		currNum = 0;
	}
	
	public override void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}

	private void CreateCorrectString(){
		int[] n = new int[]{6, 6, 6};

		// Rerolls while all three digits are 6, so 6, 6, 6 is never the answer.
		while(n[0] == 6 && n[1] == 6 && n[2] == 6){
			for(int i = 0; i < 3; i++){
				n[i] = Random.Range(0, 10);
			}
		}

		correctAnswer = string.Format("{0}, {1}, {2}", 
		                              Localization.Localize(numStrings[n[0]]), 
		                              Localization.Localize(numStrings[n[1]]),
		                              Localization.Localize(numStrings[n[2]]));

		numberText.text = correctAnswer;
	}

	public void ClosePressed()
	{
		Owner.CloseChildLock(false);
	}

	public void NumberPressed(){
		if(currNum == 0){
			inputText.text = string.Empty;
			inputText.color = Color.black;
		}
		// Reads the digit from the first character of the pressed button's name, so each button
		// name must start with a digit; int.Parse throws otherwise.
		enteredNums[currNum++] = int.Parse(UIEventTrigger.current.name[0] + "");
		inputText.text += Localization.Localize(numStrings[enteredNums[currNum - 1]]);

		// After the third digit, the attempt is checked by building the same formatted localized
		// string as correctAnswer.
		if(currNum == 3){
			currNum = 0;

			if(correctAnswer == string.Format("{0}, {1}, {2}", 
				Localization.Localize(numStrings[enteredNums[0]]), 
				Localization.Localize(numStrings[enteredNums[1]]),
			    Localization.Localize(numStrings[enteredNums[2]]))){
				Owner.CloseChildLock(true);
			}else{
				// A wrong attempt shows Incorrect in red and issues a new challenge; the next
				// press clears the message because currNum is back to 0.
				inputText.text = Localization.Localize("Incorrect");
				inputText.color = Color.red;

				CreateCorrectString();
				enteredNums[0] = enteredNums[1] = enteredNums[2] = -1;
			}
		}
	}
}
