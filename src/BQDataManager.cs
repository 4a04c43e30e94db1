/*
 * Holds the client's copy of the user's data, the current room, the shop, friend, mission, gift
 * and notice lists and the lobby flags, and survives scene loads. LoadData loads the data tables
 * and asset sets from Resources once. InitData clears the per-user state before another log-in,
 * but leaves those tables alone. The remaining methods derive counts, the room class, bankruptcy
 * and mission order from this state. They also persist the invited Facebook friends in PlayerPrefs
 * and load profile pictures into Images, caching them by account.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Client-side store of everything the server tells about the user, the room, the lists and the
/// lobby, plus the data tables loaded once from Resources.
/// </summary>
public class BQDataManager : BQSingleton<BQDataManager>
{
	public UserInfo myUserInfo;
	public RoomInfo curGameRoomInfo;

	public BQSpriteSet spriteSet;
	public BQAniCurveSet aniCurveSet;
	public BQConfig configData;

	public Xl_RoomType xlRoomType;
	public Xl_table_Item xlTableItem;
	public Xl_wheel_level xlWheelLevel;
	public Xl_wheel_win xlWheelWin;
	public Xl_mission xlMission;
	public Xl_Daily_Bonus xlDailyBonus;
	public Xl_facebook_invite xlFacebookInvite;

	public EventInfo eventInfo = new EventInfo();
	public AlertInfo alertInfo = new AlertInfo();
	public FbFriendInviteBonusInfo fbFriendInviteBonusInfo = new FbFriendInviteBonusInfo();
	public DailyTicketInfo dailyTicketInfo = new DailyTicketInfo();

	public Dictionary<int, TnmtLeagueInfo> TnmtLeagueList = new Dictionary<int, TnmtLeagueInfo>();
	public List<AlarmInfo> alarmList = new List<AlarmInfo>();
	public List<CashShopInfo> cashShopList = new List<CashShopInfo>();
	public List<NormalShopInfo> normalShopChipList = new List<NormalShopInfo>();
	public List<NormalShopInfo> normalShopTicketList = new List<NormalShopInfo>();
	public Dictionary<string, FriendInfo> friendList = new Dictionary<string, FriendInfo>();
	public List<FriendInfo> friendRecentlyList = new List<FriendInfo>();
	public List<FriendInfo> friendRequestedList = new List<FriendInfo>();
	public Dictionary<string, FBUser> invitableFBFriendList = new Dictionary<string, FBUser>();
	public Dictionary<string, string> invitedFBFriends = new Dictionary<string, string>();
	public List<MissionInfo> missionPlayList = new List<MissionInfo>();
	public List<MissionInfo> missionMoneyList = new List<MissionInfo>();
	public List<MissionInfo> missionSocialList = new List<MissionInfo>();
	public List<MissionInfo> missionOthersList = new List<MissionInfo>();
	public List<BoxContentInfo> myGiftList = new List<BoxContentInfo>();
	public List<BoxContentInfo> myMessageList = new List<BoxContentInfo>();
	public List<object> myItemList = new List<object>();
	public List<string> noticeList = new List<string>();
	public Dictionary<string, string> requestedAccountList = new Dictionary<string, string>();
	public Dictionary<string, Texture2D> savedProfilePicList = new Dictionary<string, Texture2D>();
	public List<int> LastWinnerList = new List<int>();

	public bool bAsSpectator;
	public bool bChipShop;
	public bool bTicketShop;
	public bool bMakeGameRoom;
	public bool bTnmt;
	public bool HasWelcomeBonus;
	public bool IsFirstLogin;
	public bool IsJudgementday;
	public bool IsRoomJoinError;
	public bool IsXimpayOn;
	public bool is_tutorial_done;

	public string myTokenForBusiness = string.Empty;
	public string strMakeGameRoomSpeed = "normal";
	public string strTimeBonusClaimBtn = string.Empty;

	public int nChangeNickCost;
	public int nChangePhotoCost;
	public int nMakeGameRoomMaxPlayer = 5;
	public int nMakeGameRoomType;
	public int nMaxFriendCount = 200;
	public int nTnmtMatchingQueueSize;
	public long nFriendTicketSendReward;

	void Awake()
	{
		// Keeps this manager, and everything it holds, alive across scene changes.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Unspent frame time toward the next whole second.
	/// </summary>
	private float fEventSecond;

	/// <summary>The time bonus counts down once a second between the server's answers and stops at -1, claimable.</summary>
	void Update()
	{
		// Only one second is taken off per tick and the remainder is kept: 1.3 s accumulated does
		// one decrement and leaves 0.3. A single frame longer than two seconds therefore still
		// counts as one.
		fEventSecond += Time.deltaTime;
		if (fEventSecond < 1f)
			return;
		fEventSecond -= 1f;
		// A countdown already at -1 is not decremented again, so -1 stays as the claimable state
		// until the server sends a new value.
		if (eventInfo.time_bonus_resets_in >= 0)
			eventInfo.time_bonus_resets_in--;
	}

	/// <summary>Loads the tables, sprite set, curve set and config from Resources, once.</summary>
	public void LoadData()
	{
		// BQConfig is loaded first, so it doubles as the marker that everything has been loaded.
		if (configData != null)
			return;

		configData = Resources.Load<BQConfig>("BQConfig");
		spriteSet = Resources.Load<BQSpriteSet>("BQSpriteSet");
		aniCurveSet = Resources.Load<BQAniCurveSet>("BQAniCurveSet");
		xlRoomType = Resources.Load<Xl_RoomType>("Xl_RoomType");
		xlTableItem = Resources.Load<Xl_table_Item>("Xl_table_Item");
		xlWheelLevel = Resources.Load<Xl_wheel_level>("Xl_wheel_level");
		xlWheelWin = Resources.Load<Xl_wheel_win>("Xl_wheel_win");
		xlMission = Resources.Load<Xl_mission>("Xl_mission");
		xlDailyBonus = Resources.Load<Xl_Daily_Bonus>("Xl_Daily_Bonus");
		xlFacebookInvite = Resources.Load<Xl_facebook_invite>("Xl_facebook_invite");
	}

	/// <summary>Forgets the logged-in user's data, before a new log-in.</summary>
	public void InitData()
	{
		// myUserInfo becomes null here. GetMyRoomClass and IsBankruptcy would then throw until a
		// new UserInfo is set.
		myUserInfo = null;
		curGameRoomInfo = null;
		eventInfo = new EventInfo();
		alertInfo = new AlertInfo();
		fbFriendInviteBonusInfo = new FbFriendInviteBonusInfo();
		dailyTicketInfo = new DailyTicketInfo();

		TnmtLeagueList.Clear();
		alarmList.Clear();
		cashShopList.Clear();
		normalShopChipList.Clear();
		normalShopTicketList.Clear();
		ClearRelatedFriendList();
		invitableFBFriendList.Clear();
		missionPlayList.Clear();
		missionMoneyList.Clear();
		missionSocialList.Clear();
		missionOthersList.Clear();
		myGiftList.Clear();
		myMessageList.Clear();
		myItemList.Clear();
		noticeList.Clear();
		savedProfilePicList.Clear();
		LastWinnerList.Clear();

		bAsSpectator = false;
		bChipShop = false;
		bTicketShop = false;
		bMakeGameRoom = false;
		bTnmt = false;
		HasWelcomeBonus = false;
		IsFirstLogin = false;
		IsJudgementday = false;
		IsRoomJoinError = false;
		IsXimpayOn = false;
		is_tutorial_done = false;
		// The Resources tables, invitedFBFriends and the costs and room settings below are left as
		// they are.
		myTokenForBusiness = string.Empty;
	}

	/// <summary>Clears the collections that a friend_list reply fills again.</summary>
	public void ClearRelatedFriendList()
	{
		friendList.Clear();
		friendRequestedList.Clear();
		requestedAccountList.Clear();
		friendRecentlyList.Clear();
	}

	/// <summary>Each list: missions to claim first, then those in progress, then the rewarded ones; by id within each.</summary>
	public void SortMissionList()
	{
		// The four mission lists are sorted in place, each on its own.
		foreach (List<MissionInfo> list in new List<MissionInfo>[] { missionPlayList, missionMoneyList, missionSocialList, missionOthersList })
		{
			// Ties in rank are broken by quest_id. For example, a completed quest 7, an
			// in-progress quest 3 and a rewarded quest 1 sort as 7, 3, 1.
			list.Sort((x, y) => MissionRank(x) != MissionRank(y) ? MissionRank(x).CompareTo(MissionRank(y)) : x.quest_id.CompareTo(y.quest_id));
		}
	}

	static int MissionRank(MissionInfo mi)
	{
		// A rewarded mission ranks 2 even when it is also completed. Completed but unrewarded
		// missions rank 0 and everything else ranks 1.
		return mi.is_rewarded ? 2 : (mi.is_completed ? 0 : 1);
	}

	/// <summary>Friends offline who logged in within the last 30 days, as the Active filter lists them.</summary>
	public int GetActiveFriendCount()
	{
		int nCount = 0;
		foreach (FriendInfo fi in friendList.Values)
		{
			// 60*60*24*30 is 2,592,000, which is 30 days in seconds. Online friends are left out
			// here and counted by GetOnlineFriendCount.
			if (!fi.is_online && fi.last_login_ago <= 60 * 60 * 24 * 30)
				nCount++;
		}
		return nCount;
	}

	public int GetOnlineFriendCount()
	{
		int nCount = 0;
		foreach (FriendInfo fi in friendList.Values)
		{
			if (fi.is_online)
				nCount++;
		}
		return nCount;
	}

	/// <summary>The class of the highest room type whose minimum the user's chips reach.</summary>
	public string GetMyRoomClass()
	{
		string strClass = string.Empty;
		// Every row is scanned and the last row whose min_chip the chips reach wins. That row is
		// the highest class only if the table rows ascend by min_chip. With minimums 1000, 10000
		// and 100000 and 50000 chips, the second row's class is returned. Below every minimum, the
		// result is an empty string.
		for (int i = 0; i < xlRoomType.data.Count; i++)
		{
			if (myUserInfo.chip >= xlRoomType.data[i].min_chip)
				strClass = xlRoomType.data[i].room_class;
		}
		return strClass;
	}

	/// <summary>Bankrupt: too few chips for the smallest room's minimum.</summary>
	public bool IsBankruptcy()
	{
		// The smallest min_chip in the table, whatever its row order. With an empty table this
		// stays long.MaxValue, and almost any balance counts as bankrupt.
		long nMin = long.MaxValue;
		for (int i = 0; i < xlRoomType.data.Count; i++)
		{
			if (xlRoomType.data[i].min_chip < nMin)
				nMin = xlRoomType.data[i].min_chip;
		}
		return myUserInfo.chip < nMin;
	}

	public void LoadInvitedFBFriends()
	{
		invitedFBFriends.Clear();
		// The stored format is one "name<TAB>date" pair per line.
		string strSaved = PlayerPrefs.GetString("invited_fb_friends");
		foreach (string line in strSaved.Split('\n'))
		{
			string[] pair = line.Split('\t');
			// Lines without exactly one tab are skipped, including the single empty line of a
			// fresh install. For a repeated name, the first entry is kept.
			if (pair.Length == 2 && !invitedFBFriends.ContainsKey(pair[0]))
				invitedFBFriends.Add(pair[0], pair[1]);
		}
	}

	public void SaveInvitedFBFriends()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> kv in invitedFBFriends)
			lines.Add(kv.Key + "\t" + kv.Value);
		// Entries are written back in the dictionary's order, so LoadInvitedFBFriends reads them
		// back to the same set.
		PlayerPrefs.SetString("invited_fb_friends", string.Join("\n", lines.ToArray()));
	}

	public void AddInvitedFBFriend(string strName, string strDate)
	{
		// Overwrites any earlier date for the name. The change stays in memory until
		// SaveInvitedFBFriends runs.
		invitedFBFriends[strName] = strDate;
	}

	/// <summary>
	/// Shows the default portrait, then the account's picture: the uploaded photo when it has one,
	/// else the Facebook picture of a Facebook account. Pictures fetched are kept by account.
	/// </summary>
	public void SetPortraitImage(string strAccount, bool bFacebook, string strCustomUrl, ref Image img)
	{
		// The default goes in first, so the Image never keeps a previous account's picture while
		// the new one loads or when there is nothing to load.
		img.sprite = spriteSet.defaultPortrait;

		Texture2D tex;
		if (savedProfilePicList.TryGetValue(strAccount, out tex) && tex != null)
		{
			// Each cache hit creates a new Sprite over the cached texture.
			img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			return;
		}

		string strUrl = string.Empty;
		// An uploaded photo's URL wins over the Facebook picture. When the account has neither,
		// the default portrait stays.
		if (!string.IsNullOrEmpty(strCustomUrl))
			strUrl = strCustomUrl;
		else if (bFacebook)
			strUrl = "https://graph.facebook.com/" + strAccount + "/picture?type=normal";

		if (!string.IsNullOrEmpty(strUrl))
			StartCoroutine(LoadPortrait(strAccount, strUrl, img));
	}

	IEnumerator LoadPortrait(string strAccount, string strUrl, Image img)
	{
		WWW www = new WWW(strUrl);
		yield return www;

		// On an error the cache stays empty for the account and the default portrait remains, so
		// the next call tries the download again.
		if (string.IsNullOrEmpty(www.error))
		{
			Texture2D tex = www.texture;
			savedProfilePicList[strAccount] = tex;
			// Unity objects compare equal to null once destroyed. An Image whose popup closed
			// during the download is therefore skipped, but the texture is still cached.
			if (img != null)
				img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
		www.Dispose();
	}
}
