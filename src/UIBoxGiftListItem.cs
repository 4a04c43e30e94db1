/*
 * One gift row. SetInfo stores a BoxContentInfo, fills in the title, amount, age and icon, then
 * fades all UI children in from transparent over 0.5 s. OnGetBtn sends a claim for the row's
 * depo_id. When the parent list calls PlayDeleteAni, a copy of the icon is handed to UIBoxPop to
 * fly away and the delete animator starts; OnDeleteAniFinished destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class UIBoxGiftListItem : MonoBehaviour
{
	BoxContentInfo boxContentInfo = null;

	public Text txtContents;
	public Text txtSendAgo;
	public Text txtAmount;

	public Image imgIcon;
	public Button btnGet;

	public Animator animDelete;

	#region CORE

	public void SetInfo(BoxContentInfo bci){
		boxContentInfo = bci;
		txtContents.text = bci.GetTitleText();
		txtAmount.text = bci.content_count.ToString("#,##0");
		txtSendAgo.text = BQUtil.GetAgoString(bci.created_ago);

		switch(bci.content_type){
			// For "chip", the "#,##0" amount set above is replaced by BQUtil.ConvertGoldstring's
			// text. Content types not listed here keep whatever icon the prefab had.
			case "chip"		: txtAmount.text = BQUtil.ConvertGoldstring(bci.content_count, true); imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.chip_icon; break;
			case "diamond"	: imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.diamond_icon; break;
			case "ticket"	: imgIcon.sprite = BQSingleton<BQDataManager>.Instance.spriteSet.ticket_icon; break;
		}

		BQUtil.SetAlphaAllUIChildren(gameObject, 0f);
		BQUtil.CrossFadeAlphaAllUIChildren(gameObject, 1f, 0.5f, false);
	}
	
	public BoxContentInfo GetBoxContentInfo(){
		return boxContentInfo;
	}
	#endregion

	#region CLICKS

	public void OnGetBtn(){
		if(boxContentInfo != null){
			btnGet.interactable = false;
			UIBaseScene.active.SendToServer_ReqClaimDepo(boxContentInfo.depo_id);
		}
	}

	public void PlayDeleteAni(){
		// The clone is created at the icon's world position. MoveIcon chooses its destination from
		// the sprite name.
		Image imgClone = Instantiate(imgIcon, imgIcon.transform.position, imgIcon.transform.rotation);
		UIBoxPop.active.MoveIcon(imgClone);

		animDelete.enabled = true;
	}

	public void OnDeleteAniFinished(){
		Destroy(gameObject);
	}
	#endregion
}
