using UnityEngine;

/// <summary>
/// Buys diamonds from the app store with the payload the server issued, and hands the receipt of
/// a paid purchase to the server to deliver.
/// </summary>
public class BQIAPManager : BQSingleton<BQIAPManager>
{
	private bool bInitialized;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void Init()
	{
		bInitialized = true;
	}

	public void Purchase(string strProductId, string strPayload)
	{
		if (!bInitialized)
			return;

		BQPlugin.ShowProgress(true);
		AppStore.Buy(strProductId, strPayload, (bPaid, strReceipt) =>
		{
			if (bPaid)
			{
				UIBaseScene.active.SendToServer_ReqGoogleDeliver(strReceipt);
			}
			else
			{
				BQPlugin.ShowProgress(false);
			}
		});
	}

	/// <summary>A Facebook payment is made on its payment page.</summary>
	public void PurchaseFB(string strUrl, string strPayload)
	{
		Application.OpenURL(strUrl);
	}
}
