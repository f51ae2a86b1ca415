// Stand-in for the app store's in-app purchase service: no payment can be made here, so every purchase answers unpaid.
using System;
using UnityEngine;

namespace Store
{
	public static class PurchaseStore
	{
		// the store's answer; only a test's own call may set it
		public static bool answerPaid = false;

		public static void Purchase(string productId, Action<bool> onResult)
		{
			Engine.Print("[store] purchase " + productId + ": " + (answerPaid ? "paid" : "unpaid"));
			onResult(answerPaid);
		}
	}
}
