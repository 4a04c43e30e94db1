using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the owner's fourth tile under its cover (BQHiddenBoneMask), to be uncovered by hand.
/// </summary>
public class BQHiddenBoneOpener : MonoBehaviour
{
	public	Image				boneBg;
	public	Image				upPips;
	public	Image				downPips;
	public	BQHiddenBoneMask	mask;

	public void StartHiddenOpen( int up, int down )
	{
		boneBg.sprite = BQBoneDeck.baseBg;
		SetPip( upPips, up );
		SetPip( downPips, down );

		mask.Cover();
		BQSingleton<BQSoundManager>.Instance.PlaySfx( "action_distribute_card" );
	}

	void SetPip( Image img, int pip )
	{
		// A blank half has no pip picture, as in BQBones.SetBone.
		img.enabled = ( pip > 0 );
		if( pip > 0 )
			img.sprite = BQBoneDeck.pips[ pip.ToString() ];
	}
}
