/*
 * Asset that holds the game's sprite sets and finds sprites by name or number. Most lookups go
 * through GetSpriteFromArray; the slot lookups scan their own arrays. Emoticon and table item
 * animations are loaded from Resources into dictionaries keyed by thumbnail name, so a Load method
 * must run before its Get…SpriteArray returns anything. SetSeasonDigit splits a number into digit
 * images.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BQSpriteSet : ScriptableObject {
	public Sprite[] dominos;

	public Sprite[] emoticonThumb;
	public Sprite[] tableItemThumb;
	
	public Sprite[] chipimage;
	public Sprite defaultPortrait;
    public Sprite ddqPortrait;

	public Sprite[] vipimage;
	public Sprite[] profileline;

	public Sprite[] shopchip;
	public Sprite[] shopdia;
	public Sprite[] shopticket;
	public Sprite shoptag_event;
	public Sprite shoptag_hot;
	public Sprite shoptag_new;
	public Sprite chip_icon;
	public Sprite diamond_icon;
	public Sprite ticket_icon;

	public Sprite alarmicon_box;
	public Sprite alarmicon_lvup;
	public Sprite alarmicon_mission;

	public Sprite[] card_rank;

	public Sprite[] wheel_piece;
	public Sprite[] wheel_piece_eff;
	public Sprite[] wheel_lv;

	// 통수 카운트
	public Sprite[] totalpip_num;

	public Sprite gamespeed_normal;
	public Sprite gamespeed_fast;
	public Sprite roominfo_speed_normal;
	public Sprite roominfo_speed_fast;	
	
	public Sprite[] friend_reward;

	public Sprite[] dealer_tip;

	public Sprite[] slot_icons;
	public Sprite[] slot_blured_icons;

	public Sprite[] tnmtTrophy;
	public Sprite[] tnmtCrown;
	public Sprite[] tnmtLogo;
	public Sprite[] tnmtTable;
	public Sprite[] tnmtTile;
	public Sprite[] tnmtDecoLight;
	
	/// <summary>
	/// Not saved with the asset, so these maps are filled at run time by the Load methods.
	/// </summary>
	[System.NonSerialized]
	public Dictionary<string, Sprite[]> emoticonList = new Dictionary<string, Sprite[]>();
	
	[System.NonSerialized]
	public Dictionary<string, Sprite[]> tableItemList = new Dictionary<string, Sprite[]>();
	
	public Sprite[] seasonDigits;

	/// <summary>
	/// Scans the whole array and skips null entries; if several sprites share the name, the last
	/// one wins, and no match gives null.
	/// </summary>
	Sprite GetSpriteFromArray( Sprite[] arr, string strName ) {
		Sprite spRet = null;
		
		for( int n = 0; n < arr.Length; n++ ) {
			if( arr[n] != null && arr[n].name == strName ) {
				spRet = arr[n];
			}
		}
		
		return spRet;
	}
	
	public Sprite GetCardRankSprite( string strName ) {
		return GetSpriteFromArray( card_rank, strName );
	}
	
	public Sprite GetWheelPieceSprite( string name ) {
		return GetSpriteFromArray( wheel_piece, name );
	}
	
	public Sprite GetWheekPieceEffectSprite( string name ) {
		return GetSpriteFromArray( wheel_piece_eff, name );
	}

	/// <summary>
	/// Level 2 maps to index 0; with five entries, level 1 clamps to 0 and level 9 (index 7) to 4.
	/// </summary>
	public Sprite GetWheelLvSprite( int lv ) {
		return wheel_lv[ Mathf.Clamp( lv - 2, 0, wheel_lv.Length - 1 ) ];
	}

	public Sprite GetShopChipSprite( string name ) {
		return GetSpriteFromArray( shopchip, name );
	}

	public Sprite GetShopTicketSprite( string name ) {
		return GetSpriteFromArray( shopticket, name );
	}

	public Sprite GetShopDiamondSprite( string name ) {
		return GetSpriteFromArray( shopdia, name );
	}

    /// <summary>
    /// A number at or past the array length gives null.
    /// </summary>
    public Sprite GetTotalPipcountNum(int num) {
        return num < totalpip_num.Length ? totalpip_num[num] : null;
    }

    /// <summary>
    /// Runs only while the map is empty, so later calls do nothing; each thumbnail name selects the
    /// Resources folder "TableItem/&lt;name&gt;", and names whose folder yields no sprites get no
    /// entry.
    /// </summary>
    public void LoadTableItemSprite() {
        if (tableItemList.Count == 0 && tableItemThumb != null && tableItemThumb.Length > 0) {

            for (int index = 0; index < tableItemThumb.Length; index++) {
                Sprite[] spriteArray = Resources.LoadAll<Sprite>("TableItem/" + tableItemThumb[index].name);
                if (spriteArray != null && spriteArray.Length > 0) {
                    tableItemList.Add(tableItemThumb[index].name, spriteArray);
                }
            }
        }
    }

    /// <summary>
    /// Null until LoadTableItemSprite has stored this name.
    /// </summary>
    public Sprite[] GetTableItemSpriteArray( string name ) {
        if (tableItemList.ContainsKey( name ) ) {
            return tableItemList[ name ];
	    }
	    
		return null;
    }

    public Sprite GetTableItemSprite(string name) {
        return GetSpriteFromArray(tableItemThumb, name);
    }
	
	public void LoadEmoticonSprite() {
    	if (emoticonList.Count == 0 && emoticonThumb != null && emoticonThumb.Length > 0) {
			
			for (int index = 0; index < emoticonThumb.Length; index ++) {
				Sprite[] spriteArray = Resources.LoadAll<Sprite>("Emoticon/" + emoticonThumb[index].name);
				if(spriteArray != null && spriteArray.Length > 0) {
					emoticonList.Add(emoticonThumb[index].name, spriteArray);
				}
			}
		}
    }
    
    public Sprite[] GetEmoticonSpriteArray( string name ) {
        if (emoticonList.ContainsKey( name ) ) {
            return emoticonList[ name ];
	    }
	    
		return null;
    }

	public Sprite GetEmoticonSprite( string name ) {
		return GetSpriteFromArray( emoticonThumb, name );
	}

	public Sprite GetFriendRewardSprite( string name ) {
		return GetSpriteFromArray( friend_reward, name );
	}

	/// <summary>
	/// Unlike GetSpriteFromArray, this returns the first sprite with the name.
	/// </summary>
	public Sprite GetSlotIcon( string name ) {
		foreach( Sprite sp in slot_icons ) {
			if( sp.name == name ) return sp;
		}
		return null;
	}
	
	public Sprite GetSlotBluredIcon( string name ) {
		foreach( Sprite sp in slot_blured_icons ) {
			if( sp.name == name ) return sp;
		}
		return null;
	}
	
	public Sprite[] GetSlotIconArray() {
		return slot_icons;
	}
	
	public Sprite[] GetSlotBluredIconArray() {
		return slot_blured_icons;
	}
	
	/// <summary>
	/// The name is built from the league id, so league 3 looks for "tnmt_img_trophy3"; the other
	/// tournament lookups follow the same pattern.
	/// </summary>
	public Sprite GetTnmtTrophySprite( int nLeagueId ) {
		return GetSpriteFromArray( tnmtTrophy, "tnmt_img_trophy" + nLeagueId.ToString() );
	}
	
	public Sprite GetTnmtCrownSprite( string strCrownId ) {
		return GetSpriteFromArray( tnmtCrown, "tnmt_crown_" + strCrownId );
	}
	
	public Sprite GetTnmtLogoSprite( int nLeagueId ) {
		return GetSpriteFromArray( tnmtLogo, "tnmt_logo_table" + nLeagueId.ToString() );
	}
	
	public Sprite GetTnmtTableSprite( int nLeagueId ) {
		return GetSpriteFromArray( tnmtTable, "tnmt_table" + nLeagueId.ToString() );
	}
	
	public Sprite GetTnmtTileSprite( int nLeagueId ) {
		return GetSpriteFromArray( tnmtTile, "tnmt_tile" + nLeagueId.ToString() );
	}
	
	public Sprite GetTnmtDecoLightSprite( int nLeagueId ) {
		return GetSpriteFromArray( tnmtDecoLight, "tnmt_decolight" + nLeagueId.ToString() );
	}
	
	/// <summary>
	/// Both images are hidden first, so a number of 100 or more leaves both hidden.
	/// </summary>
	public void SetSeasonDigit( int nNum, Image img10Digit, Image img1Digit ) {
		if( img10Digit != null && img1Digit != null ) {
		
			img10Digit.gameObject.SetActive( false );
			img1Digit.gameObject.SetActive( false );
			
			string strSeasonNum = nNum.ToString();
			
			// For 42 the text is "42": the last character "2" picks seasonDigits[2] for the ones
			// image and the leading "4" picks seasonDigits[4] for the tens image.
			if( nNum >= 10 && nNum < 100 ) {
				img10Digit.gameObject.SetActive( true );
				img1Digit.gameObject.SetActive( true );
				
				img1Digit.sprite = seasonDigits[ System.Int32.Parse( strSeasonNum.Substring( strSeasonNum.Length - 1, 1 ) ) ];
				img10Digit.sprite = seasonDigits[ System.Int32.Parse( strSeasonNum.Substring( 0, strSeasonNum.Length - 1 ) ) ];

			} else if( nNum < 10 ) {
				img1Digit.gameObject.SetActive( true );
				img1Digit.sprite = seasonDigits[ System.Int32.Parse( strSeasonNum ) ];
			}
		}
	}
}
