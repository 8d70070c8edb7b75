// Stand-in for Xamarin.InAppBilling (BillingHandler): answers unpaid. Nothing is owned unless a test
// adds it with AddTestPurchase; every buy is refused.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public class BillingHandler
	{
		/// <summary>Google Play's response code BILLING_UNAVAILABLE, given for every buy.</summary>
		const int BillingUnavailable = 3;

		static readonly List<Purchase> testPurchases = new List<Purchase>();

		/// <summary>
		/// FOR TESTS ONLY: makes the given product count as owned, bought at purchaseTime (milliseconds
		/// since 1970-01-01 UTC). The app and the host never call this.
		/// </summary>
		public static void AddTestPurchase(string productId, long purchaseTime)
		{
			lock (testPurchases)
				testPurchases.Add(new Purchase { ProductId = productId, PurchaseTime = purchaseTime });
		}

		/// <summary>FOR TESTS ONLY: removes every purchase a test added.</summary>
		public static void ClearTestPurchases()
		{
			lock (testPurchases)
				testPurchases.Clear();
		}

		public event Action<int, Bundle> OnGetProductsError;
		public event Action<Bundle> OnInvalidOwnedItemsBundleReturned;
		public event Action<int, string> OnProductPurchasedError;
		public event Action<int, string> OnPurchaseConsumedError;
		public event Action<string> InAppBillingProcesingError;

		/// <summary>The owned items of the given type: only those a test added.</summary>
		public IList<Purchase> GetPurchases(string itemType)
		{
			lock (testPurchases)
				return itemType == ItemType.Product ? testPurchases.ToArray() : new Purchase[0];
		}

		/// <summary>Refused: raises OnProductPurchasedError with BILLING_UNAVAILABLE.</summary>
		public void BuyProduct(Product product)
		{
			OnProductPurchasedError?.Invoke(BillingUnavailable, product.ProductId);
		}

		/// <summary>Removes the purchase from the owned items.</summary>
		public bool ConsumePurchase(Purchase purchase)
		{
			lock (testPurchases)
				return testPurchases.Remove(purchase);
		}
	}
}
