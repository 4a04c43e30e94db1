/*
 * Plain invitee profile record; IsFacebookUser needs type_account to equal exactly "facebook".
 */
using UnityEngine;

public class InviteeInfo {
	public	int		id;
	public	string	account;
	public	string	nick;
	public	int		level;
	public	string	type_account;
	public	int		vip_level;
	public	string	custom_photo_url;
	public	bool	IsFacebookUser() { return (type_account=="facebook")?true:false; }
}
