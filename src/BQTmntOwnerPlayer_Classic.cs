/*
 * The local player's tournament seat adds bankruptcy on top of the networked classic owner seat. A
 * bankrupt seat shows a bankrupt panel and the dim overlay, and IsAlive reports it as out of play.
 * Each SetSeatInfo sets the dim overlay to match is_bankrupted. A successful refill clears the
 * overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class BQTmntOwnerPlayer_Classic : BQNetOwnerPlayer_Classic
{
    public RectTransform bankruptRT;

    public override void Awake()
    {
        base.Awake();

        dim_die.gameObject.SetActive(false);
        bankruptRT.gameObject.SetActive(false);
    }

    public override void SC_StandBy( int dealerId )
    {
        base.SC_StandBy(dealerId);

        dim_die.gameObject.SetActive(seatInfo.is_bankrupted);
    }

    public override void SetSeatInfo(sUserSeat seatinfo)
    {
        base.SetSeatInfo(seatinfo);

        if (seatInfo.is_bankrupted)
        {
            if(!bankruptRT.gameObject.activeInHierarchy)
            {
                bankruptRT.gameObject.SetActive(true);
            }
        }
        else
        {
            bankruptRT.gameObject.SetActive(false);

        }

        dim_die.gameObject.SetActive(seatInfo.is_bankrupted);
    }

    public override void RefillSuccess()
    {
        base.RefillSuccess();

        dim_die.gameObject.SetActive(false);
    }

    /// <summary>
    /// Whatever the base class returns, a bankrupt seat is never alive.
    /// </summary>
    public override bool IsAlive()
    {
        var alive = base.IsAlive();

        if(seatInfo.is_bankrupted)
        {
            alive = false;
        }

        return alive;

    }
}
