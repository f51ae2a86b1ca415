// Stand-in for the app store's in-app purchase service: no payment can be made here, so every purchase answers unpaid.
using System;
using UnityEngine;

namespace Store
{
	public static class PurchaseStore
	{
		public static void Purchase(string productId, Action<bool> onResult)
		{
			Engine.Print("[store] purchase " + productId + ": unpaid");
			onResult(false);
		}
	}
}
