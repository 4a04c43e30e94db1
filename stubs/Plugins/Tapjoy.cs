// Stand-in for the Tapjoy ads plug-in (TapjoyUnity): connected from the start, and every placement
// request succeeds with no content available, so nothing is ever shown.
namespace TapjoyUnity
{
	public static class Tapjoy
	{
		/// <summary>
		/// Always true in this stub; the Tapjoy SDK reports the real connection state.
		/// </summary>
		public static bool IsConnected { get { return true; } }
		public static void SetUserID(string userId) { }
		public static void SetUserLevel(int userLevel) { }
		public static void SetUserFriendCount(int friendCount) { }
	}

	public sealed class TJActionRequest
	{
		public void Completed() { }
	}

	public sealed class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		readonly string name;
		TJPlacement(string name) { this.name = name; }
		public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }
		public string GetName() { return name; }
		/// <summary>
		/// Always false here, unlike the SDK, where it turns true once requested content has
		/// loaded.
		/// </summary>
		public bool IsContentAvailable() { return false; }
		/// <summary>The request succeeds and brings no content.</summary>
		public void RequestContent() { OnRequestSuccess?.Invoke(this); }
		public void ShowContent() { }
	}
}
