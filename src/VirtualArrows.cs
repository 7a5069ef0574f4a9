using UnityEngine;
using System;

[System.Serializable]
public class VirtualArrows : MonoBehaviour{
    public GameObject				pad;
	
	private Fizyka					fizyka;
	private Panel					panel;


	public virtual void Start (){
		fizyka = GetComponent<Fizyka> ();
		panel = fizyka.panel;
	}


	public virtual void  Update (){
		fizyka.gaz = false;
		fizyka.hamulec = false;
		// Direction is cleared each frame, so steering lasts only while an arrow is touched.
		fizyka.kierunek = 0;
		
		if (panel.pauza) return;
		
		//Ilosc dotykow na telefonie
		int ilosc = Input.touchCount;
		
		//W zaleznosci od posiadanych klawiszy
		for (int i = 0; i < ilosc; i++){
			// Only two touches are handled.
			if (i >= 2) return;
			Vector3 v = Camera.main.ScreenToViewportPoint (Input.GetTouch (i).position);
			
			//Gdy dotkniecie znajduje sie w dolnej czesci ekranu
			if (v.y < 0.4f){
				// Bottom strip, left to right: left arrow, right arrow, a neutral middle, brake
				// from 0.65, gas beyond 0.85.
				if (v.x < 0.2f)
					fizyka.kierunek = -1;
				else if (v.x < 0.4f)
					fizyka.kierunek = 1;
				else if (v.x > 0.85f)
					fizyka.gaz = true;
				//Gdy dotkniecie znajduje sie na lewo od gazu
				else if (v.x > 0.65f)
					fizyka.hamulec = true;
			}
			
			//Obsluga pauzy
			panel.PauzaDotyk (Input.GetTouch (i), v);
		}
	}
}
