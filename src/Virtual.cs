/*
 * Reads at most two touches per frame to drive the vehicle's physics component. Gas and brake are
 * cleared every frame and set again from touches in the lower-right area, while a first touch
 * elsewhere in the left part of the screen spawns a steering pad under the main camera's Canvas
 * and hands it the touch index, physics and this component. The pad's index is raised or lowered
 * as other touches begin or end. Every handled touch is also passed to the pause handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Virtual : MonoBehaviour {
    public GameObject pad;
    
	[HideInInspector]
	public bool istnieje;
	
	private Fizyka fizyka;
	private Panel panel;
	
	[HideInInspector]
    public Kierownica skrypt;
    
    
    public virtual void  Start (){
		fizyka = GetComponent<Fizyka> ();
		panel = fizyka.panel;
	}
    
    
    public virtual void  Update (){
		fizyka.gaz = false;
		fizyka.hamulec = false;
		
		// Win or pause blocks input only while no pad exists.
		if (!istnieje)
			if (panel.wygrana || panel.pauza) return;
		
		//Ilosc dotykow na telefonie
		int ilosc = Input.touchCount;
		
		//W zaleznosci od posiadanych klawiszy
		for (int i = 0; i < ilosc; i++){
			// Returning here skips any third or later touch entirely.
			if (i >= 2) return;
			
			Touch dot = Input.GetTouch (i);
			Vector3 vektor = Camera.main.ScreenToViewportPoint (dot.position);
			
			//Jak jest dotkniecie
			if (dot.phase == TouchPhase.Began){
				if (!istnieje && vektor.x < 0.65f && vektor.y < 0.85f){
					istnieje = true;
					Transform wirtual = Instantiate (pad).transform;
					wirtual.SetParent (GameObject.FindGameObjectWithTag ("MainCamera").GetComponentInChildren<Canvas> ().transform);
					// Maps the centred viewport position to canvas units; for example, x = 0.25
					// gives (0.25 - 0.5) * 17 = -4.25.
					wirtual.localPosition = new Vector2 ((vektor.x - 0.5f) * 17, (vektor.y - 0.5f) * 10);
					wirtual.localRotation = Quaternion.identity;
					
					skrypt = wirtual.GetComponent<Kierownica> ();
					skrypt.x = i;
					skrypt.fizyka = fizyka;
					skrypt.panel = this;
				}
				else if (istnieje && skrypt.zmiana)
					skrypt.x++;
			}
			else if (dot.phase == TouchPhase.Ended)
				if (istnieje && skrypt.x > 0 && skrypt.x != i)
					StartCoroutine (PrzesuniecieDotyku());
			
			if (vektor.y < 0.4f){
				//Gdy dotkniecie znajduje sie z prawej i dolnej strony
				if (vektor.x > 0.85f)
					fizyka.gaz = true;
				//Gdy dotkniecie znajduje sie na lewo od gazu w dolnej czesci
				else if (vektor.x > 0.65f)
					fizyka.hamulec = true;
			}

			//Obsluga pauzy
			panel.PauzaDotyk (dot, vektor);
		}
	}
    
    
    /// <summary>
    /// Waits until the end of the frame, and stops if the pad has been destroyed by then.
    /// </summary>
    public virtual IEnumerator  PrzesuniecieDotyku (){
		yield return new WaitForEndOfFrame();
		if (!skrypt) yield break;
		skrypt.x--;
		skrypt.zmiana = true;
	}
}
