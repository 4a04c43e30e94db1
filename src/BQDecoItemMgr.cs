using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Flies table items and dealer tips between seats: a pooled copy of decosrc leaves the sender,
/// lands on the target, plays the item's frames there and is put away.
/// </summary>
public class BQDecoItemMgr : MonoBehaviour
{
	public	Image	decosrc;
	public	float	flyDur		= 0.6f;
	public	float	frameTime	= 0.1f;

	List<Image>	spawned = new List<Image>();

	void Awake()
	{
		decosrc.gameObject.SetActive( false );
	}

	/// <summary>
	/// Sends a table item: its thumb flies, then its frames from Resources/TableItem play on the
	/// target with the item's sound.
	/// </summary>
	public void SendDeco( Xl_table_Item.Data data, RectTransform from, RectTransform to )
	{
		BQSpriteSet spriteSet = BQSingleton<BQDataManager>.Instance.spriteSet;
		spriteSet.LoadTableItemSprite();

		Sprite thumb = spriteSet.GetTableItemSprite( data.item_anim_name );
		Sprite[] frames = spriteSet.GetTableItemSpriteArray( data.item_anim_name );

		Send( thumb, frames, data.item_sfx, from, to );
	}

	/// <summary>
	/// Sends a tip: tips[0] flies, then the rest play on the target.
	/// </summary>
	public void SendTip( Sprite[] tips, RectTransform from, RectTransform to )
	{
		Send( tips[0], tips, "dealer_tip", from, to );
	}

	void Send( Sprite fly, Sprite[] frames, string sfx, RectTransform from, RectTransform to )
	{
		Image img = null;
		// Reuses the first copy that is put away before making a new one.
		foreach( Image i in spawned )
		{
			if( !i.gameObject.activeSelf )
			{
				img = i;
				break;
			}
		}
		if( img == null )
		{
			img = Instantiate( decosrc, transform );
			spawned.Add( img );
		}

		img.sprite = fly;
		img.gameObject.SetActive( true );
		RectTransform rt = img.rectTransform;
		rt.localRotation = Quaternion.identity;
		rt.localScale = Vector3.one;
		rt.position = from.position;

		StartCoroutine( FlyCrtn( img, frames, sfx, to ) );
	}

	IEnumerator FlyCrtn( Image img, Sprite[] frames, string sfx, RectTransform to )
	{
		RectTransform rt = img.rectTransform;
		Vector3 start = rt.position;
		float elapse = 0f;
		while( elapse < flyDur )
		{
			// Eases out toward the target, which may itself be moving.
			float t = elapse / flyDur;
			rt.position = Vector3.Lerp( start, to.position, 1f - ( 1f - t ) * ( 1f - t ) );
			elapse += Time.deltaTime;
			yield return null;
		}
		rt.position = to.position;

		BQSingleton<BQSoundManager>.Instance.PlaySfx( sfx );

		if( frames != null )
		{
			foreach( Sprite s in frames )
			{
				img.sprite = s;
				yield return new WaitForSeconds( frameTime );
			}
		}

		img.gameObject.SetActive( false );
	}
}
