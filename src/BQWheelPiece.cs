/*
 * Shows one wheel segment. SetSprite loads a base sprite and an effect sprite (the name with eff
 * appended), PrizeEffect flashes between them, and Ready stops the flashing and restores the base
 * image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BQWheelPiece : MonoBehaviour {
	public Image baseimg;
	public Image effectimg;
	
	public float splashrate = 0.15f;


	// Use this for initialization
	void Awake () {
		baseimg.enabled = true;
		effectimg.enabled = false;
	}

	public void Ready() {
		StopAllCoroutines();
		baseimg.enabled = true;
		effectimg.enabled = false;
	}

	public void SetSprite(string name) {
		baseimg.sprite = BQDataManager.Instance.spriteSet.GetWheelPieceSprite(name);
		effectimg.sprite = BQDataManager.Instance.spriteSet.GetWheekPieceEffectSprite(name + "eff");
	}

	public void PrizeEffect() {
		StartCoroutine(PrizeEffectCrtn());
	}

	/// <summary>
	/// Loops until stopped, for example by Ready. Each swap waits splashrate seconds plus one
	/// frame, so at 0.15 the images alternate about every 0.15 s.
	/// </summary>
	public IEnumerator PrizeEffectCrtn() {
		bool bsplash = false;
		while(true) {
			baseimg.enabled = !bsplash;
			effectimg.enabled = bsplash;
			yield return new WaitForSeconds(splashrate);
			bsplash = !bsplash;
			yield return null;
		}
	}
}
