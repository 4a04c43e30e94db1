using UnityEngine;
using SmartLocalization;
using System;


/// <summary>
/// Serializable so Unity can store or inspect it.
/// </summary>
[Serializable]
public class FriendInfo
{
    /// <summary>
    /// Plain record of a friend or a candidate user, holding profile, status and request flags.
    /// </summary>
    public string	friend_uuid;
    public long  	friend_id;
    public string	account;
    public string	nick;
    public int		level;
    public int		exp;
    public int		exp_max;
    public long		chip;
    public int		diamond;
    public int  	like_count;                   // like count
    public int  	friend_count;                 // friends count
    public int  	vip_level;
    public long  	last_login_ago;               // 마지막 로그아웃 후 지금까지 시간
    public bool  	is_likeable;                  // 좋아요 가능 여부
    public bool  	is_blocked;                   // 차단 여부
    public bool  	is_online;                    // 온라인 여부
    public int  	friend_room_id;               // 친구방 ID
    public bool  	is_sendable_ticket;           // 금주의 티켓 보내기 여부
    public string	type_account;                 // 계정 타입
    public bool  	is_friend;                    // 친구 여부
    public bool  	refuse_friend_req;            // 친구 요청 거절 여부
    public string	custom_photo_url;             // 포토 URL
	public	bool	i_got_request;
	public	bool	i_sent_request;
	public	string	uuid;
	public	bool	can_set_inviter;


	/// <summary>
	/// Exact, case-sensitive match on "facebook"; any other account type returns false.
	/// </summary>
	public	bool	IsFacebookUser() { return (type_account=="facebook")?true:false; }
	
}
