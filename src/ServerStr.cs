/*
 * Gathers string constants grouped as user variable keys, room variable keys, extension commands,
 * game statuses, betting moves, game modes and speeds. It also holds the field-only structs and
 * enums that carry seat, pot, hand, tournament, badge and layout data. None of these types has
 * methods, so any rule about the data lives in the code that fills and reads them. Because the
 * strings are const, each value is inlined wherever it is used when that code compiles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static and internal, so it cannot be instantiated and is visible only inside its assembly. Each
/// region sets a name prefix: UVK, RVK, ERC, GS, BO, GM, GSP.
/// </summary>
internal static class ServerStr
{
    #region UserVarKey
    /// <summary>
    /// Key values are lower snake case, while status and move values are upper case. C# string
    /// equality is case-sensitive by default, so the case must match exactly.
    /// </summary>
    public const string UVK_CHIP = "chip";
    public const string UVK_LEVEL = "level";
    public const string UVK_EXP_MAX = "exp_max";
    public const string UVK_EXP = "exp";
    public const string UVK_NICK = "nick";
    public const string UVK_CUSTOM_PHOTO_URL = "custom_photo_url";
    public const string UVK_TYPE_ACCOUNT = "type_account";
    /// <summary>
    /// Holds the same string as RVK_LEAGUE_ID, so the two constants compare equal and only the
    /// context they are used in tells them apart.
    /// </summary>
    public const string UVK_LEAGUE_ID = "league_id";
    public const string UVK_DIAMOND = "diamond";
    public const string UVK_TICKET = "ticket";
    public const string UVK_REFUSE_FRIEND_REQ = "refuse_friend_req";
    public const string UVK_KICKED_NOBLIND_ALERT = "kicked_noblind_alert";
    public const string UVK_KICKED_IDLE_CHECK_ALERT = "kicked_idle_check_alert";
    #endregion
    #region RoomVarKey
    public const string RVK_ROOM_TYPE = "room_type";
    public const string RVK_LEAGUE_ID = "league_id";
    public const string RVK_BLIND_AMOUNT = "blind_amount";
    public const string RVK_MODE = "mode";
    public const string RVK_SPEED = "speed";
    /// <summary>
    /// The value is buy_in, with an underscore the constant name lacks, so a text search for BUYIN
    /// will not find the literal.
    /// </summary>
    public const string RVK_BUYIN = "buy_in";
    public const string RVK_MAX_PLAYER = "max_player";
    public const string RVK_CURRENT_BET_AMOUNT = "current_bet_amount";
    public const string RVK_GAME_STATUS = "game_status";
    public const string RVK_USER_SEATS = "user_seats";
    public const string RVK_SEAT_MAP = "seat_map";
    public const string RVK_SPEC_SEATS = "spec_seats";
    public const string RVK_BETTING_POTS = "betting_pots";
    public const string RVK_BOSS_SEAT = "boss_seat";
    public const string RVK_CURRENT_TURN_SEAT = "current_turn_seat";
    public const string RVK_ROUND = "round";
    public const string RVK_WINNER_PRIZE = "winner_prize";
    #endregion
    #region ExtCmd
    public const string ERC_LIST_DEPO = "list_depo";
    public const string ERC_CLAIM_DEPO = "claim_depo";
    public const string ERC_CLAIM_ALL_DEPO = "claim_all_depo";
    public const string ERC_SET_READ_CHECK = "set_read_check";
    public const string ERC_LIST_SHOP = "list_shop";
    public const string ERC_BUY_SHOP = "buy_shop";
    public const string ERC_BUY_CASH_SHOP = "buy_cash_shop";
    public const string ERC_GOOGLE_PAYLOAD = "google_payload";
    public const string ERC_GOOGLE_DELIVER = "google_deliver";
    public const string ERC_APPSTORE_DELIVER = "appstore_deliver";
    public const string ERC_FACEBOOK_PAYLOAD = "facebook_payload";
    public const string ERC_FACEBOOK_DELIVER = "facebook_deliver";
    /// <summary>
    /// These three mission constants carry quest_ values (ERC_LIST_MISSION is quest_list), so match
    /// on the value rather than the name when tracing a command.
    /// </summary>
    public const string ERC_LIST_MISSION = "quest_list";
    public const string ERC_MISSION_COMPLETED = "quest_completed";
    public const string ERC_MISSION_REWARD = "quest_reward";
    public const string ERC_FRIEND_LIST = "friend_list";
    public const string ERC_REQUEST_FRIEND = "request_friend";
    public const string ERC_ANSWER_REQUEST_FRIEND = "answer_request_friend";
    public const string ERC_SEND_FRIEND_TICKET = "send_friend_ticket";
    public const string ERC_UNFRIEND = "unfriend";
    public const string ERC_BLOCK_USER = "block_user";
    public const string ERC_UNBLOCK = "unblock";
    public const string ERC_NOTICE_FRIEND_REQUEST = "notice_friend_request";
    public const string ERC_NOTICE_LEVEL_UP = "notice_level_up";
    public const string ERC_SINGLE_PROFILE = "single_profile";
    public const string ERC_LIKE_USER = "like_user";
    public const string ERC_SEND_MAIL = "send_mail";
    public const string ERC_WHEEL_INFO = "wheel_info";
    public const string ERC_SPIN_WHEEL = "spin_wheel";
    public const string ERC_EVENT_INFO = "event_info";
    public const string ERC_FINISH_TUTORIAL = "finish_tutorial";
    public const string ERC_CLAIM_TIMEBONUS = "claim_timebonus";
    public const string ERC_GUEST_TO_FACEBOOK = "guest_to_facebook";
    public const string ERC_ROOM_INVITATION = "room_invitation";
    public const string ERC_ONLINE_FRIEND_INVITEES = "online_friend_invitees";
    public const string ERC_LOBBY_INVITEES = "lobby_invitees";
    public const string ERC_USE_TABLE_ITEM = "use_table_item";
    public const string ERC_REPORT_FRIEND_INVITE = "report_friend_invite";
    public const string ERC_CLAIM_INVITE_REWARD = "claim_invite_reward";
    public const string ERC_TIP_DEALER = "tip_dealer";
    public const string ERC_ALERT_OBJ = "alert_obj";
    public const string ERC_SHOP_ALERT_CHECKED = "shop_alert_checked";
    public const string ERC_NOTICE_PURCHASE_FINISH = "notice_purchase_finish";
    public const string ERC_CHANGE_NICKNAME = "change_nickname";
    public const string ERC_FINISH_PROFILE_PHOTO = "finish_profile_photo";
    public const string ERC_PHOTO_INFO = "photo_info";
    public const string ERC_LEAGUE_INFOS = "league_infos";
    public const string ERC_JOIN_TOURNAMENT_QUEUE = "join_tournament_queue";
    public const string ERC_LEAVE_TOURNAMENT_QUEUE = "leave_tournament_queue";
    public const string ERC_TOURNAMENT_QUEUE_SIZE = "tournament_queue_size";
    public const string ERC_SEASON_RANK_LIST = "season_rank_list";
    public const string ERC_SEASON_PRIZE_BOARD = "season_prize_board";
    public const string ERC_LAST_SEASON_RANK = "last_season_rank";
    public const string ERC_MY_HAND = "my_hand";
    public const string ERC_LAST_HAND = "last_hand";
    public const string ERC_NOTICE_BETTING_TURN = "notice_betting_turn";
    /// <summary>
    /// This value, open_hands, differs from GS_OPEN_HANDS (OPEN_HANDS) only in case: a
    /// case-sensitive comparison keeps them apart, but a case-insensitive one would not.
    /// </summary>
    public const string ERC_OPEN_HANDS = "open_hands";
    public const string ERC_NOTTICE_BETTING_ACTION = "notice_betting_action";
    public const string ERC_EMOTICON = "emoticon";
    public const string ERC_BET_DEADLINE = "bet_deadline";
    public const string ERC_NOTICE_REFILL_BUYIN = "notice_refill_buyin";
    public const string ERC_RESEND_HAND = "resend_hand";
    public const string ERC_QUICK_JOIN = "quick_join";
    public const string ERC_INROOM_HEARTBEAT = "inroom_heartbeat";
    public const string ERC_SERVER_ANNOUNCE = "server_announce";
    public const string ERC_RESET_IDLE = "reset_idle";
    public const string ERC_NOTICE_INROOM_LV_UP = "notice_inroom_lv_up";
    public const string ERC_SET_AS_INVITER = "set_as_inviter";
    public const string ERC_TOURNAMENT_RESULT = "tournament_result";
    public const string ERC_BLIND_UPDATE = "blind_update";
    public const string ERC_REFILL_TOURNAMENT_BUYIN = "refill_tournament_buyin";
    public const string ERC_NOTICE_REFILLABLE = "notice_refillable";
    public const string ERC_REFILLED_SEAT = "refilled_seat";
    public const string ERC_NOTICE_BANKRUPT = "notice_bankrupt";
    #endregion

    #region gamestatus
    /// <summary>
    /// Each status value equals its constant name without the GS_ prefix; for example, GS_DEAL_LAST
    /// is DEAL_LAST.
    /// </summary>
    public const string GS_STAND_BY = "STAND_BY";
    public const string GS_BLIND = "BLIND";
    public const string GS_DEAL_HANDS = "DEAL_HANDS";
    public const string GS_FIRST_BET = "FIRST_BET";
    public const string GS_DEAL_LAST = "DEAL_LAST";
    public const string GS_LAST_BET = "LAST_BET";
    public const string GS_END_BETTING = "END_BETTING";
    public const string GS_CONFIRM_HAND = "CONFIRM_HAND";
    public const string GS_OPEN_HANDS = "OPEN_HANDS";
    public const string GS_MATCH_COUNTDOWN = "MATCH_COUNTDOWN";
    public const string GS_REFILL_COUNTDOWN = "REFILL_COUNTDOWN";
    #endregion

    #region bettingMove
    /// <summary>
    /// Each move value equals its name without the BO_ prefix.
    /// </summary>
    public const string BO_CALL = "CALL";
    /// <summary>
    /// CALLANY begins with CALL, so a prefix or contains test for CALL would match both moves;
    /// compare whole strings.
    /// </summary>
    public const string BO_CALLANY = "CALLANY";
    public const string BO_CHECK = "CHECK";
    public const string BO_RAISE = "RAISE";
    public const string BO_BET = "BET";
    public const string BO_FOLD = "FOLD";
    public const string BO_ALLIN = "ALLIN";
    #endregion
    #region gameMode
    public const string GM_ORIGINAL = "original";
    public const string GM_JOKER = "joker";
    public const string GM_TOURNAMENT = "tournament";
    #endregion
    #region gameSpeed
    public const string GSP_NORMAL = "normal";
    public const string GSP_FAST = "fast";
    #endregion
}

/// <summary>
/// [Serializable] lets Unity save this struct inside a component or asset. Being a struct, it is
/// copied on assignment, so changing a copy leaves the stored pair untouched.
/// </summary>
[Serializable]
public struct sPipcountPair
{
    public int lp; // left pipcount
    public int rp; // right pipcount
}
[Serializable]
public struct s4BoneWinaverage
{
    /// <summary>
    /// Nothing in the struct ties avrg to totalwin or the pipcounts, so code that updates one must
    /// keep the others consistent itself.
    /// </summary>
    public int leftPipcount;
    public int rightPipcount;
    public float avrg; // average pip when win
    public int totalwin;
}
/// <summary>
/// Bundles layout values (positions, anchor min and max, pivots, rotations, sizes, sprites and one
/// text alignment) for the gift, lv, dealer mark, status, pot, chat and four close elements. Unlike
/// the structs above, it has no [Serializable] attribute, so Unity will not serialize it as a
/// component field.
/// </summary>
public struct sPlayerObjectsPosInfo
{
    public Vector3 root_wp;
    public Vector3 lv_lp;

    public Vector3 gift_lp;
    public Vector3 gift_ls;

    public Vector3 dealermark_ancpos;
    /// <summary>
    /// Sprite fields hold references, so copies of the struct share the same sprite objects, while
    /// the Vector and Quaternion fields are copied by value.
    /// </summary>
    public Sprite statusbg;
    public Vector3 status_ancpos;
    public Vector2 status_ancmin;
    public Vector2 status_ancmax;
    public Vector2 status_pivot;
    public Quaternion status_lr;
    public Vector2 status_sizedelta;
    public Vector3 statustxt_ancpos;
    public Vector2 statustxt_ancmin;
    public Vector2 statustxt_ancmax;
    public Quaternion statustxt_lr;
    public Vector3 pot_wp;
    public Sprite chatbg;
    public Vector3 chattxt_ancpos;
    public Vector2 chattxt_ancmin;
    public Vector2 chattxt_ancmax;
    public Quaternion chattxt_lr;
    public TextAnchor chat_horizenalign;
    public Vector3 chatbg_ancpos;
    public Vector2 chatbg_ancmin;
    public Vector2 chatbg_ancmax;
    public Quaternion chatbg_lr;
    public Vector3 chat_ancpos;
    public Vector2 chat_anc_min;
    public Vector2 chat_anc_max;
    public Vector2 chat_pivot;
    public Quaternion chat_lr;

    /// <summary>
    /// Of the four close elements, close1 to close3 have only a position; close4 alone also has a
    /// rotation.
    /// </summary>
    public Vector3 close1_lp;
    public Vector3 close2_lp;
    public Vector3 close3_lp;
    public Vector3 close4_lp;
    public Quaternion close4_lr;
}

/// <summary>
/// Chip amounts and league_score are long, so large stacks do not overflow an int, while ids, ranks
/// and counts stay int. A default instance has zeros, false flags, and null nick and crown_id.
/// </summary>
public struct sUserSeat
{
    public int seatIndex;
    public int userId;
    public long userPot; // 팟에 넣은 칩
    public bool isPlaying;

    public bool doneBetting;
    public long lastBetAmount;
    public bool doneConfirm;

    public long chip; // 베팅중인 칩
    public long bankChip; // 소지한 칩
    public int cardCount; // 딜링된 카드 개수
    public int autofoldCount;
    public bool isAfk;
    public bool is_bankrupted;
    public string crown_id;

    public string nick;
    public int league_rank;
    public long league_score;
}
/// <summary>
/// pot_winner is a reference: a default sPotResult has it null, and copies of the struct share one
/// dictionary. Nothing here keeps prize_total equal to the sum of the dictionary's values.
/// </summary>
public struct sPotResult
{
    public Dictionary<int, long> pot_winner;
    public long prize_total;
}
/// <summary>
/// cards is a list of int arrays; the struct fixes no length for those arrays or for handScore, and
/// both fields start null.
/// </summary>
public struct sUserHand
{
    public List<int[]> cards;
    public int[] handScore;
}
/// <summary>
/// players is an int array shared between copies of the struct. Neither eachBettedAmount nor
/// deadChip is derived from the other here.
/// </summary>
public struct sBettingPot
{
    public long eachBettedAmount;
    public long deadChip;
    public int[] players;
}
public struct sTnmtResult
{
    public bool bMe;
    public int nRank;
    public string strNickname;
    public long nMatchPrize;
    public long nBonusPrize;
    public int nBankruptedRound;

    public int nLeagueRank;
    public long nLeagueScore;
}
/// <summary>
/// Only NBT_NONE has an explicit value; the rest count up from it, so NBT_NOTICE_CORNER_MENU_BUTTON
/// is 1 and NBT_MISSION_OTHERS_TAB is 22. Inserting a member shifts every later value and changes
/// any number stored for it.
/// </summary>
public enum eNoticeBadgeType
{
    NBT_NONE = 0,
    NBT_NOTICE_CORNER_MENU_BUTTON,
    NBT_EVENT_BUTTON,
    NBT_WHEEL_BONUS_BUTTON,
    NBT_TIME_BONUS_BUTTON,
    /// <summary>
    /// Each button that has tabs is directly followed by those tabs, as with SHOP_BUTTON and its
    /// chip, diamond and ticket tabs.
    /// </summary>
    NBT_SHOP_BUTTON,
    NBT_SHOP_CHIP_TAB,
    NBT_SHOP_DIAMOND_TAB,
    NBT_SHOP_TICKET_TAB,
    NBT_BOX_BUTTON,
    NBT_BOX_MESSAGE_TAB,
    NBT_BOX_GIFT_TAB,
    NBT_BOX_ITEM_TAB,
    NBT_FRIENDS_BUTTON,
    NBT_FRIENDS_MY_TAB,
    NBT_FRIENDS_REQUEST_TAB,
    NBT_FRIENDS_RECOMMENDED_TAB,
    NBT_FRIENDS_INVITE_TAB,
    NBT_MISSION_BUTTON,
    NBT_MISSION_PLAY_TAB,
    NBT_MISSION_MONEY_TAB,
    NBT_MISSION_SOCIAL_TAB,
    NBT_MISSION_OTHERS_TAB
}
/// <summary>
/// Values are explicit and run from 6 down to 0, against declaration order. So (eChance)3 is
/// HIGH_CARDS, and sorting by value puts SIXDEVIL first and NONE last.
/// </summary>
public enum eChance
{
    NONE = 6,
    NINEX = 5,
    DOUBLE = 4,
    HIGH_CARDS = 3,
    LOW_CARDS = 2,
    TWINS = 1,
    SIXDEVIL = 0
}

/// <summary>
/// Pairs a GameObject with a message string. [Serializable] lets Unity save it as a component
/// field, and target stays null until assigned.
/// </summary>
[Serializable]
public struct UIEventCallback
{
    public GameObject target;
    public string message;
}
/// <summary>
/// Declares one const, aa, and nothing else.
/// </summary>
internal static class WelcomeVoiceNames
{
    public const string aa = "";
}
