/*
 * Declares a digit view pairing background and number images, plus a text view holding an array of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class BQDigitNum : MonoBehaviour {
	public Image bg;
	public Image num;
}

public class BQDigitnumTxt : MonoBehaviour {
	public BQDigitNum[] nums;

	public void SetTxt(long num) {

	}
	
	public void SetTxt(int num) {

	}

	public void SetTxt(string txt) {

	}
}
