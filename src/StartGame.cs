/*
 * Loads the main menu scene after Delay seconds, or at the next loop check once any key is held.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StartGame : MonoBehaviour {
	
	
	public float Delay = 3;
	public string MainMenuScene = "MainMenu";
	
	public virtual void Start (){
		
		StartCoroutine(CountDown());
		
	}
	
	public virtual IEnumerator CountDown (){
		
		while(Delay > 0){
			
			// With Delay 3 and a 0.02 s fixed step, this takes about 150 steps.
			Delay -= Time.fixedDeltaTime;
			
			yield return new WaitForSeconds(Time.fixedDeltaTime);
			
		}
		
		Application.LoadLevel(MainMenuScene);
		
		
	}
	
	public virtual void Update (){
		
		if(Input.anyKey)
		Delay = 0;
		
	}
	
}
