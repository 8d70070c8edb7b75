// Stand-in for Xamarin.InAppBilling (Product, Purchase, ItemType): the billing data the app reads.
namespace Xamarin.InAppBilling
{
	public static class ItemType
	{
		public const string Product = "inapp";
	}

	/// <summary>An item for sale as the store lists it.</summary>
	public class Product
	{
		public string ProductId { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Price { get; set; }
	}

	/// <summary>An owned item; PurchaseTime is in milliseconds since 1970-01-01 UTC.</summary>
	public class Purchase
	{
		public string ProductId { get; set; }
		public long PurchaseTime { get; set; }
	}
}
