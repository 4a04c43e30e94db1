/*
 * Groups boolean alert flags with a nested shop alert object.
 */
using UnityEngine;

public class AlertInfo
{
	public bool						alert_quest;
	public bool						alert_friend;
	public bool						alert_depo;
	/// <summary>
	/// Created inline, so it is non-null on each new instance.
	/// </summary>
	public ShopAlertInfo			shop_alert = new ShopAlertInfo();
}
