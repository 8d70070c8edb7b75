// Stand-in for Xamarin.InAppBilling (Utilities.Security): there is no store to check signatures
// against, so no key is needed.
namespace Xamarin.InAppBilling.Utilities
{
	public static class Security
	{
		/// <summary>Reassembles nothing: the key parts and their order are ignored and the result is empty.</summary>
		public static string Unify(string[] element, int[] segment)
		{
			return string.Empty;
		}
	}
}
