/*
 * Turns touch number x into steering, rotating the wheel graphic and writing a value from -1 to 1
 * to fizyka.kierunek. Any touch outside the left 65% of the screen or above 85% of its height, or
 * a missing touch, ends steering and destroys the wheel object.
 */
using System;
using UnityEngine;
[System.Serializable]
public class Kierownica : MonoBehaviour
{
	[HideInInspector]
    public Fizyka fizyka;
    private float limit;
    [HideInInspector]
    public int x;
    private float szerokosc;
    [HideInInspector]
    public Virtual panel;
    [HideInInspector]
    public bool zmiana;
    private float pozycja;
    private int zakres = 2;
    
    public virtual void Start ()
    {
	szerokosc = Screen.width;
	pozycja = transform.localPosition.x;
	limit = Screen.height*0.85f;
    }
    
    public virtual void Update()
    {
        fizyka.kierunek = 0;
    
        if(Input.touchCount > x)
        {
        Vector2 tutaj = Input.GetTouch (x).position;
	    
	    if(tutaj.x < szerokosc*0.65f && tutaj.y < limit)
	    {
	    // A touch at 60% of the width with pozycja 0 gives 1.7, which normalizes to 0.85 and a
	    // rotation of -382.5°. Values under 0.1 leave the direction at 0.
	    float skalowanie = Mathf.Clamp ((tutaj.x/szerokosc-0.5f)*17-pozycja,-zakres, +zakres);
	    	if(Mathf.Abs(skalowanie) < 0.1f) 
	    	return;
	    float normalizacja = skalowanie/zakres;
	    transform.localRotation = Quaternion.Euler(0, 0, -normalizacja*450);
    	fizyka.kierunek = normalizacja;
    	}
    	else
    	Zakoncz();
        }
        else
        Zakoncz();
    }
    
    public virtual void Zakoncz()
    {
    panel.istnieje = false;
    Destroy(this.gameObject);
    }
}
