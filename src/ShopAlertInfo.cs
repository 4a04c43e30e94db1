using UnityEngine;

/// <summary>
/// Flags for whether each shop shows an alert when opened.
/// </summary>
public class ShopAlertInfo {
	public	bool	has_chip_shop_alert;	// 보기상점 진입 Alert 필요여부
	public	bool	has_ticket_shop_alert;	// 티켓상점 진입 Alert 필요여부
	public	bool	has_dia_shop_alert;		// 캐시상점 진입 Alert 필요여부
}
