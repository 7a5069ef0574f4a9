using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Pogoda : MonoBehaviour{
	/// <summary>
	/// Stored in game seconds elapsed since 16:00, not in hours.
	/// </summary>
	public float				poraDnia;
	public Color				dzienKolor = new Color(0.31f, 0.88f, 1.0f);
    public Color				nocKolor = new Color(0.04f, 0.19f, 0.27f);
    public Camera				kamera;
    public Light				slonce;
	public GameObject			swiatloReflektor;
	[HideInInspector]
	public Transform			gracz;
	[HideInInspector]
	public Panel				panel;
	[HideInInspector]
	public Transform			swiatla;
	private float				aktualnyMnoznik = -1;
	private int					dlugoscDnia;
	private Vector3				katSlonce;
	private float				mnoznikSlonce;
	private bool				noc;
	private bool				ograniczono;
	public float				dzienKoniec;
    public float				dzienPoczatek;
    public float				nocKoniec;
    public float				nocPoczatek;
	public float				silaSlonca;


	public virtual void Poczatek (float godzina, float wartosc){
		float godziny = 24;

		//Pora dnia ustawiana na podana godzine
		poraDnia = Mathf.Repeat (godzina - 16, 24) / godziny;

		//Godzina in-game trwa 20 minut rozgrywki
		dlugoscDnia = (int)(godziny * 1200);

		//Długość dnia w zależności od przekazanej wartości
		if (wartosc != 0)
			dlugoscDnia = (int)(dlugoscDnia * (1f / ((wartosc + 3) * 0.25f)));

		//Ustawianie pory dnia na odpowiednią godzinę
		poraDnia = poraDnia * dlugoscDnia;

		//Slonce kat
		katSlonce = new Vector3 (-100, 120, 180) * 360 / 180;

		//Obrot slonca na jednostke czasu, by pelny obrot trwal dobe
		mnoznikSlonce = 360f / dlugoscDnia;

		//Ustawienie godzin dnia i nocy
		dzienKoniec = dlugoscDnia * 3f / 24;
		// Phase boundaries as fractions of one in-game day; with wartosc 0, dlugoscDnia is 28800,
		// so dzienPoczatek is 19200 and dzienKoniec 3600.
		dzienPoczatek = dlugoscDnia * 16f / 24;
		nocKoniec = dlugoscDnia * 14f / 24;
		nocPoczatek = dlugoscDnia * 5f / 24;

		//Sila slonca
		silaSlonca = 12f / dlugoscDnia;

		// Shadows are turned off once at setup when the menu disables them.
		if (!MenuGlowne.cienie) slonce.shadows = LightShadows.None;
	}


	public virtual void Update (){
		if (panel.pauza) return;

		//Obracanie obiektu slonca by nadawać realistyczne oświetlenie
		Slonce();
		
		//Zwiekszanie zmiennej o czas to ktorego ostatnio odbylo sie zdarzenie
		poraDnia = poraDnia + Time.deltaTime;

		//Jak zmienna sprawdzajaca pore dnia przekroczylaby dlugosc dnia to zmniejsz ja o ten dzien
		if (poraDnia > dlugoscDnia)
			poraDnia = poraDnia - dlugoscDnia;
	}


	public virtual void Slonce (){
		//Nadanie obiektowi ustalonego kata
		slonce.transform.rotation = Quaternion.Euler (50, -30, 0);

		//Przeliczanie obrotow i nadawanie ich obiektowi
		slonce.transform.Rotate (-Vector3.right * poraDnia * mnoznikSlonce);

		float	jasnosc = 0;
		// The day wraps past dlugoscDnia, so full daylight is either before dzienKoniec or after
		// dzienPoczatek.
		if (poraDnia <= dzienKoniec || poraDnia >= dzienPoczatek){
			jasnosc = 1;
			// Toggling noc only on a change keeps the headlight object from being created or
			// destroyed more than once per transition.
			if (noc){
				noc = !noc;
				WylaczanieSwiatla();
			}
		}
		else if (poraDnia >= nocKoniec)
			jasnosc = (poraDnia - nocKoniec) * silaSlonca;
		else if (poraDnia <= nocPoczatek){
			// Brightness falls linearly from dzienKoniec; silaSlonca is 12 over the day length, so
			// it reaches zero after one twelfth of the day.
			jasnosc = 1 - (poraDnia - dzienKoniec) * silaSlonca;
			if (!noc){
				noc = !noc;
				WlaczanieSwiatla();
			}
		}
		else if (!noc){
			noc = !noc;
			WlaczanieSwiatla();
		}

		//jasnosc 
		if (aktualnyMnoznik == jasnosc) return;
		aktualnyMnoznik = jasnosc;
		RenderSettings.reflectionIntensity = jasnosc;
		RenderSettings.ambientIntensity = jasnosc;
		slonce.intensity = jasnosc;
		// The view distance is shortened only at full darkness and restored once any light
		// returns; ograniczono prevents repeated writes.
		if (jasnosc == 0){
			if (!ograniczono){
				kamera.farClipPlane = 60;
				ograniczono = true;
			}
		}
		else if (ograniczono){
			kamera.farClipPlane = 300;
			ograniczono = false;
		}
    }


	public virtual void WlaczanieSwiatla (){
		Transform reflektor = Instantiate (swiatloReflektor).transform;
		reflektor.parent = gracz;
		// The headlight's forward offset follows the vehicle's pozycjaSwiatla, shifted by 0.32 and
		// scaled by 1.5.
		reflektor.localPosition = new Vector3 (0, 3.5f, ((panel.fizyka.pozycjaSwiatla - 0.32f) / 1.5f) + 1);
		reflektor.localRotation = swiatloReflektor.transform.rotation;
		reflektor.name = "SwiatloReflektor";

		//Ustawianie widzialnosci swiatel przed graczem
		ShaderSwiatla ("SwiatlaCz").shader = Shader.Find ("Unlit/Color");
		if (swiatla)
			StartCoroutine (PozycjaSwiatla (panel.fizyka.katSwiatla, 3));
	}


	public virtual Material ShaderSwiatla (string nazwa){
		Material[] mats = gracz.GetComponentInChildren<Renderer> ().materials;
		for (int i = 0; i < mats.Length; i++)
			if (mats [i].name.Contains (nazwa))
				return mats [i];
		return null;
	}


	/// <summary>
	/// Steps the light pivot by wartosc each physics frame until |kat| is covered, then snaps it to
	/// -90 plus kat.
	/// </summary>
	public virtual IEnumerator PozycjaSwiatla (int kat, float wartosc){
		float dodatnia = Mathf.Abs (wartosc);
		int warunek = Mathf.Abs (kat);

		//Obracaj swiatla co klatke fizyki w zaleznosci od kata (-kat lub +kat)
		for (float i = 0; i < warunek; i += dodatnia){
			yield return new WaitForFixedUpdate();
			Vector3 b = swiatla.localEulerAngles;
			b.x += wartosc;
			swiatla.localEulerAngles = b;
		}

		Vector3 d = swiatla.localEulerAngles;
		d.x = -90 + kat;
		swiatla.localEulerAngles = d;
	}


	public virtual void WylaczanieSwiatla (){
		//Niszczenie obiektow swiatel przednich
		Destroy (gracz.Find ("SwiatloReflektor").gameObject);

		//Ustawianie widzialnosci swiatel przed graczem
		ShaderSwiatla ("SwiatlaCz").shader = Shader.Find ("Standard");
		if (swiatla)
			StartCoroutine (PozycjaSwiatla (0, -3));
	}
}
