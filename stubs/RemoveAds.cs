// Stand-in for the store's remove-ads purchase (billing): it answers unpaid. Nothing but a test's
// own call sets it.
namespace Soomla.Store.Example {
	public static class RemoveAds {
		public static bool isRemoveAdsOwened { get; internal set; }
	}
}
