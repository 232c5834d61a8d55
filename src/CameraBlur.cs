/*
 * Shares this object's Blur component through a static field and disables it at Start.
 */
using UnityEngine;


[System.Serializable]
public class CameraBlur : MonoBehaviour {
	
		public static Blur blur;
		
		public virtual void Start (){
			
			blur = (Blur)this.gameObject.GetComponent(typeof(Blur));
			
			if(blur)
			blur.enabled = false;
			
			
		}
}
