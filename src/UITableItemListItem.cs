using UnityEngine;
using UnityEngine.UI;

public class UITableItemListItem : MonoBehaviour {
	private Xl_table_Item.Data tableItemData = null;

	public Image imgItem;
	public Image imgCheck;
    public Text txtPrice;

    public void SetInfo(Xl_table_Item.Data itemData)
    {
		tableItemData = itemData;

		if (itemData != null) {
			imgItem.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.GetTableItemSprite (itemData.item_anim_name);
            txtPrice.text = BQUtil.ConvertGoldstring(itemData.item_price, true);
		} else {
			imgItem.sprite = null;
            txtPrice.text = "??";
		}

		imgCheck.gameObject.SetActive (false);
    }

	public void OnBtn()
	{
		if (tableItemData == null) {
			return;
		}

		UITableItemSelectPop.active.OnTableItemClicked (tableItemData.item_id);
	}

    public void Unselect() { imgCheck.gameObject.SetActive(false); }

    public int GetItemId()
	{
		int nItemId = 0;

		if(tableItemData != null){
            nItemId = tableItemData.item_id;
        }

		return nItemId;
	}

	public bool IsSelected() {
		return imgCheck.gameObject.activeInHierarchy;
	}
}
