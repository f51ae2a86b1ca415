/*
 * Shows the purchase offer as a popup that fades in and out through PopupClass's alpha transition.
 * Start waits until the SceneManager is ready, then deactivates the object before joining its
 * sync, so the popup stays hidden until ShowPopup. Buying goes through the child lock, which gets
 * this popup as its Owner and answers through CloseChildLock. Only a passed check reaches
 * PurchaseStore, whose callback stores the result in the static TicoPurchased.
 */
using UnityEngine;
using System.Collections;
using Store;

// Offers Tico's Nutty Forest for sale: Buy asks a grown-up (ChildLockPopup) first, then the store; Close leaves it locked.
public class IAPPopup : PopupClass
{
	public const string TICO_PRODUCT = "nutty_forest";

	public static bool TicoPurchased = false;

	protected override void Awake()
	{
		base.Awake();
		_type = POPUP.IAP;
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
		// Clears queued sounds and stops voice and effects, then pauses any running tutorial, so
		// nothing plays over the offer.
		AudioManager.StopAndClearQueue();
		AudioManager.StopSoundOfType(SoundType.VO);
		AudioManager.StopSoundOfType(SoundType.SFX);
		if (TutorialManager.Instance.currentTutorial != null) TutorialManager.Instance.currentTutorial.PauseTutorial();

		_isClose = false;
		SetTransitionIn(false);
		StartAlphaTransition(1.0f, true);
	}

	public override void HidePopup()
	{
		DisableButtons();
		_isClose = true;
		StartAlphaTransition(0.0f, true);
	}

	//the buy button
	public void BuyPressed()
	{
		TrackingManager.TrackPurchase(PURCHASE.OK);
		ChildLockPopup childLock = SceneManager.Instance.GetPopup(POPUP.CHILDLOCK) as ChildLockPopup;
		childLock.Owner = this;
		SceneManager.Instance.ShowPopup(POPUP.CHILDLOCK);
	}

	//the close button
	public void ClosePressed()
	{
		TrackingManager.TrackPurchase(PURCHASE.CANCEL);
		SceneManager.Instance.HidePopup();
	}

	//the grown-up's answer to the child lock
	public void CloseChildLock(bool passed)
	{
		SceneManager.Instance.HidePopup();

		if (passed)
		{
			PurchaseStore.Purchase(TICO_PRODUCT, OnPurchased);
		}
	}

	private void OnPurchased(bool paid)
	{
		// An unpaid result sets the flag to false, even if it was true before.
		TicoPurchased = paid;
		SceneManager.Instance.HidePopup();
	}
}
