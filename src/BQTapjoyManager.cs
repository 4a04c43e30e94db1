/*
 * Subscribes handlers to Tapjoy placement events once, and requests placements by name, including
 * names built from level numbers. A successful request with available content is shown right away
 * from the success handler. The other handlers log, and the purchase and reward handlers also mark
 * their requests completed. Requests go out only while the Tapjoy SDK is connected, and their
 * results reach these handlers only after Init has subscribed them.
 */
using UnityEngine;
using TapjoyUnity;

public class BQTapjoyManager : BQSingleton<BQTapjoyManager>
{
	private bool bInitialized;

	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		// The events are static, and each += adds another subscription, so without this flag a
		// second Init would make every event call its handler twice.
		if (bInitialized)
			return;

		TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += HandlePlacementContentReady;
		TJPlacement.OnContentShow += HandlePlacementContentShow;
		TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest += HandleOnRewardRequest;

		bInitialized = true;
	}

	public void RequestPlacement(string strPlacementName)
	{
		if (Tapjoy.IsConnected)
		{
			TJPlacement placement = TJPlacement.CreatePlacement(strPlacementName);

			// CreatePlacement's result is checked for null before any request is made.
			if (placement != null)
			{
				BQUtil.DebugLog("== Request Placement : " + placement.GetName());
				placement.RequestContent();
			}
		}
		else
		{
			BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
		}
	}

	public void RequestLevelupPlacement(int nLevel)
	{
	if (Tapjoy.IsConnected)
	{
		// Level 12, for example, requests the placement named "Lv12".
		TJPlacement placement = TJPlacement.CreatePlacement("Lv"+nLevel);

		if (placement != null)
		{
			BQUtil.DebugLog("== Request Placement : " + placement.GetName());
			placement.RequestContent();
		}
	}
	else
	{
		BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
	}
	}

	public void RequestWheelLevelupPlacement(int nWheelLevel)
	{
		if (Tapjoy.IsConnected)
		{
			// Wheel level 3, for example, requests the placement named "WheelLv3".
			TJPlacement placement = TJPlacement.CreatePlacement("WheelLv"+nWheelLevel);

			if (placement != null)
			{
				BQUtil.DebugLog("== Request Placement : " + placement.GetName());
				placement.RequestContent();
			}
		}
		else
		{
			BQUtil.DebugLogWarning("Tapjoy SDK must be connected before you can request content.");
		}
	}

	// ---------------------------------------------- Tapjoy Placement Connect Callback ---------------------------------------------
	/* 플레이스먼트 요청 성공시 콜백 함수. 
	* 플레이스먼트의 광고컨텐츠 가용 여부에 따라 광고 컨텐츠 준비완료 혹은 광고 컨텐츠 없음 메시지 출력 */
	public void HandlePlacementRequestSuccess(TJPlacement placement)
	{

		// Content is shown straight from the request callback, so every placement that has content
		// displays it without a separate call.
		if (placement.IsContentAvailable())
		{
			BQUtil.DebugLog("C#: Content available for " + placement.GetName());
			placement.ShowContent();
		}
		else
		{
			BQUtil.DebugLog("C#: No content available for " + placement.GetName());
		}
	}

	/* 플레이스먼트 요청 실패시 콜백 함수 */
	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		BQUtil.DebugLog("C#: HandlePlacementRequestFailure");
		BQUtil.DebugLog("C#: Request for " + placement.GetName() + " has failed because: " + error);
	}

	/* 플레이스먼트 광고컨텐츠 준비완료시 콜백 함수 */
	public void HandlePlacementContentReady(TJPlacement placement)
	{
		BQUtil.DebugLog("C#: HandlePlacementContentReady");

		if (placement.IsContentAvailable())
		{
		}
		else
		{
			Debug.Log("C#: no content");
		}
	}

	/* 플레이스먼트 광고컨텐츠 표시시 콜백 함수 */
	public void HandlePlacementContentShow(TJPlacement placement)
	{
		BQUtil.DebugLog("C#: HandlePlacementContentShow");
	}

	/* 플레이스먼트 광고컨텐츠 닫힐 시 콜백 함수. (유저가 광고컨텐츠를 닫거나 광고완료시 호출) */
	public void HandlePlacementContentDismiss(TJPlacement placement)
	{
		BQUtil.DebugLog("TJPlacement " + placement.GetName() + " has been dismissed");
	}

	/* 앱 구매 정보 전달 콜백 함수 */
	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
	{
		BQUtil.DebugLog("C#: HandleOnPurchaseRequest");
		// The request is completed right after logging, and productId is not used.
		request.Completed();
	}
	/* 보상형 광고 보상 요청시 콜백 함수 */
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
	{
		BQUtil.DebugLog("C#: HandleOnRewardRequest");
		// The request is completed right after logging, and itemId and quantity are not used.
		request.Completed();
	}
}
