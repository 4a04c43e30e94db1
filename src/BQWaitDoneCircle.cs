using UnityEngine;

public class BQWaitDoneCircle : MonoBehaviour {
	
	public GameObject waitmark;
	public GameObject donemark;
	
	// Use this for initialization
	void Awake(){
		// Both marks start hidden until Change is called.
		Hide ();
	}
	
	public void Change(bool bDone){
		waitmark.SetActive (!bDone);
		donemark.SetActive (bDone);
		
	}

	public void Hide(){
		waitmark.SetActive (false);
		donemark.SetActive (false);
	}
	
	/// <summary>
	/// Whether the done circle is visible
	/// </summary>
	/// <returns><c>true</c>, if the done circle is active, <c>false</c> otherwise.</returns>
	public bool HaveDone(){
		// Uses activeInHierarchy, so this returns false while any parent is inactive, even after
		// Change(true).
		return donemark.activeInHierarchy;
	}
}
