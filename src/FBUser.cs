/*
 * Plain holder for a social account's id, name and picture URL. Any field not passed to a
 * constructor stays null.
 */
using UnityEngine;

public class FBUser {
    public string userId;
    public string name;
    public string profilePicUrl;

    public FBUser(string usrId)
    {
        userId = usrId;
    }
    public FBUser(string usrId, string nm)
    {
        userId = usrId;
        name = nm;
    }

    public FBUser(string usrId, string nm, string url)
    {
        userId = usrId;
        name = nm;
        profilePicUrl = url;
    }
}
