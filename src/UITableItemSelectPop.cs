using System.Collections.Generic;
using SmartLocalization;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;

public class UITableItemSelectPop : UIBasePop {
	public static UITableItemSelectPop active = null;

	public GameObject goContents;
	public UITableItemListItem uiTableItemListItem;

	private int nTargetSeat;

	public override void Awake ()
	{
		base.Awake ();
		
		active = this;
	}
	
	public void SetInfo(int nTs)
	{
		nTargetSeat = nTs;
		
		BQUtil.RemoveAllChildren (goContents);

        for (int i = 0; i < BQSingleton<BQDataManager>.Instance.xlTableItem.data.Count; i++)
		{
			UITableItemListItem listItem = Instantiate(uiTableItemListItem);
			listItem.transform.SetParent(goContents.transform, false);
			listItem.transform.localScale = Vector3.one;
			listItem.SetInfo(BQSingleton<BQDataManager>.Instance.xlTableItem.data[i]);
		}
	}

    public void UnselectAllItem() {
        UITableItemListItem[] uiItemList = goContents.GetComponentsInChildren<UITableItemListItem>();
        if(uiItemList != null && uiItemList.Length > 0) {
            for (int i = 0; i < uiItemList.Length; i++) {
                uiItemList[i].Unselect();
            }
        }
    }

    public void OnTableItemClicked(int item_id)
    {
        if (item_id > 0)
        {
            SendTableItem(nTargetSeat, item_id);
        }
    }

    int GetSelectedTableItemId() {
        int nItemId = 0;
        UITableItemListItem[] uiItemList = goContents.GetComponentsInChildren<UITableItemListItem>();
        if(uiItemList != null && uiItemList.Length > 0) {
            for (int i = 0; i < uiItemList.Length; i++) {
                if(uiItemList[i].IsSelected()){
                    nItemId = uiItemList[i].GetItemId();
                    break;
                }
            }
        }
        return nItemId;
    }

    void SendTableItem(int nTs, int nItemId) {

		if (BQSingleton<BQDataManager>.Instance != null & BQSingleton<BQDataManager>.Instance.myUserInfo != null)
		{
			List<sUserSeat> userSeats = BQSingleton<BQDataManager>.Instance.curGameRoomInfo.GetUserSeats();

			if(userSeats != null)
			{
				foreach(sUserSeat seatInfo in userSeats)
				{
					if (seatInfo.userId == BQSingleton<BQDataManager>.Instance.myUserInfo.user_id)
					{
						for(int i = 0; i < BQSingleton<BQDataManager>.Instance.xlTableItem.data.Count; i++)
						{
							if(BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_id == nItemId)
							{
								long total_cost = (nTs == -1) ? (userSeats.Count * BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_price) : BQSingleton<BQDataManager>.Instance.xlTableItem.data[i].item_price;

								if(UIBaseScene.active != null && total_cost > seatInfo.bankChip)
								{
									UIBaseScene.active.ActiveOneBtnMessagePop(LanguageManager.Instance.GetTextValue("TableItem.CanNotBuy"), null, true);
									return;
								}
							}
						}
					}
				}
			}
		}

        ISFSObject dt = new SFSObject();
        dt.PutInt("target_seat", nTs);
        dt.PutInt("item_id", nItemId);
        // 서버에 보내고
        BQSingleton<BQNetManager>.Instance.smartFox.Send(new ExtensionRequest("use_table_item", dt));
        // 닫는다.
        ClearPop();
    }

	public void OnCloseBtn()
	{
		ClearPop();
	}
}
