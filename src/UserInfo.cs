/*
 * Read-only view over a networked SmartFoxServer user. Most properties fetch a user variable on
 * every read, so they reflect the server's latest value rather than a stored copy. The constructor
 * reads type_account, and only "facebook" accounts get an FBUser built from the user name.
 * Tournament state comes from the league_id variable, where -1 or a missing variable means not
 * matching.
 */
using System;
using Sfs2X.Entities;

[Serializable]
public class UserInfo
{
	Sfs2X.Entities.User user;
    FBUser fbUser;
    long _chip;
    
    public UserInfo(Sfs2X.Entities.User usr)
	{
		user = usr;

		// type_account must already be set on the user, because its value is read here without a
		// null check.
		if( user.GetVariable("type_account").GetStringValue() == "facebook" )
		{
            fbUser = new FBUser(user.Name);
        }
    }

    public FBUser GetFBUser()
    {
        return fbUser;
    }

    public int user_id
    {
        get { return user.Id; }
    }

    public bool user_setted
    {
        get { return user != null ? true : false; }
    }

    public string user_account
    {
        get { return user.Name; }
    }

    public string type_account
    {
        get { return user.GetVariable ("type_account").GetStringValue (); }
    }

    /// <summary>
    /// Returns true only when league_id exists and is not -1. For example, a value of 2 gives true,
    /// and -1 or a missing variable gives false.
    /// </summary>
    public bool isTnmtMatching 
    {
        get
        {
            var varLeagueId = user.GetVariable("league_id");
            if(varLeagueId != null)
            {
                if(varLeagueId.GetIntValue() == -1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Falls back to -1 when the variable is missing, matching the "not matching" value used by
    /// isTnmtMatching.
    /// </summary>
    public int league_id 
    {
        get
        {
            var varLeagueId = user.GetVariable("league_id");
            if(varLeagueId != null)
            {
                return varLeagueId.GetIntValue();
            }
            else
            {
                return -1;
            } 
        }
    }

	public bool is_spectator
	{
		get
		{
			// When the client has joined no room, every user counts as a spectator.
			if (BQSingleton<BQNetManager> .Instance .smartFox.JoinedRooms.Count > 0)
			{
				return user.IsSpectator;
			}
			else
			{
				return true;
			}
		}
	}

	public string nickname
	{
		get { return user.GetVariable("nick").GetStringValue (); }
	}

	public string custom_photo_url
	{
		get { return user.GetVariable("custom_photo_url").GetStringValue (); }
	}

	public long chip
	{
		get
		{
			// The chip amount is stored inside an SFSObject variable under the key "value".
			return user.GetVariable("chip").GetSFSObjectValue().GetLong( "value" );
		}
		
		set 
		{
			_chip = value;
		}
	}

	public int level
	{
		get { return user.GetVariable("level").GetIntValue (); }
	}

	public int exp_max
	{
		get { return user.GetVariable("exp_max").GetIntValue (); }
	}

	public int exp
	{
		get { return user.GetVariable("exp").GetIntValue (); }
	}

	public int diamond
	{
		get { return user.GetVariable("diamond").GetIntValue (); }
	}

	public int ticket
	{
		get{ return user.GetVariable("ticket").GetIntValue (); }
	}

	public bool refuse_friend_req
	{
		get { return user.GetVariable("refuse_friend_req").GetBoolValue(); }
	}

	/// <summary>
	/// An alert flag that is missing reads as false.
	/// </summary>
	public bool kicked_noblind_alert
	{
		get
		{
			if (user.ContainsVariable ("kicked_noblind_alert"))
			{
				return user.GetVariable ("kicked_noblind_alert").GetBoolValue ();
			}
			else
			{
				return false;
			}
		}
	}

	public bool kicked_idle_check_alert
	{
		get
		{
			if (user.ContainsVariable ("kicked_idle_check_alert"))
			{
				return user.GetVariable ("kicked_idle_check_alert").GetBoolValue ();
			}
			else
			{
				return false;
			}
		}
	}

	public bool IsItMe
	{
		get { return user.IsItMe; }
	}

	public bool IsSameUser( UserInfo usrInfo )
	{
		// Compares the two wrapped user objects by reference.
		return user == usrInfo.user;
	}

	public bool isPlayer
	{
		get { return user.IsPlayer; }
	}

    public bool IsFacebookUser()
    {
        return type_account == "facebook" ? true : false; 
    }

    /// <summary>
    /// Returns false when the room id is not known to the client or no user is wrapped.
    /// </summary>
    public bool IsJoinedInRoom( int nRoomId )
	{
		bool bResult = false;
		Sfs2X.Entities.Room room = BQSingleton<BQNetManager>.Instance.smartFox.GetRoomById (nRoomId);
		if (user != null && room != null)
		{
			bResult = user.IsJoinedInRoom (room);
		}

		return bResult;
	}
}
