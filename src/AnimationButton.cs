/*
 * Clicking this object opens, closes or toggles groups of windows, playing each window's Animator
 * state and switching the shared camera blur held by CameraBlur.
 */
using UnityEngine;

[System.Serializable]
public enum BtnType
{
	
	Toggle,
	Open,
	Close
	
}

[System.Serializable]
public class AnimationButton : MonoBehaviour {
	
	public BtnType buttonType = BtnType.Toggle;
	/// <summary>
	/// Toggle follows this flag, which Open and Close set, not the windows' actual active state.
	/// </summary>
	public bool bIsOpen = false;
	public bool bBlur = true;
	
	public GameObject[] openWindows;
	public GameObject[] closeWindows;
	 		
	public virtual void Toggle (){
		
		if(bIsOpen)
		Close ();
		else
		Open ();
		
	}
	
	public virtual void Open (){
			
		foreach (GameObject window in openWindows) {
			window.SetActive (true);
			Animator windowAnimator = (Animator) window.GetComponent (typeof (Animator));
			
			if(windowAnimator)
			windowAnimator.Play ("Open");
			}
			
		bIsOpen = true;
		
		if(bBlur && CameraBlur.blur)
		CameraBlur.blur.enabled = true;
		
		
	}
	
	public virtual void Close (){
		
		foreach(GameObject window in closeWindows) {
			Animator windowAnimator = (Animator) window.GetComponent (typeof (Animator));
			
			// Windows with an Animator stay active after Close; only windows without one are
			// deactivated here.
			if(windowAnimator)
			windowAnimator.Play ("Close");
			else
			window.SetActive (false);
			
			
		}
			
		bIsOpen = false;
		
		if(bBlur && CameraBlur.blur)
		CameraBlur.blur.enabled = false;
		
	}
	
	public virtual void OnMouseOver (){
		
		// Acts once, when the left mouse button is released while the pointer is over this
		// object's collider.
		if(Input.GetKeyUp (KeyCode.Mouse0)){
		
		
		if(buttonType == BtnType.Toggle)
			Toggle ();
		
		if(buttonType == BtnType.Open)
			Open ();
		
		if(buttonType == BtnType.Close)
			Close ();
			
		}
		
	}
	
}
