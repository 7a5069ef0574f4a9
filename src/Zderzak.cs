/*
 * Counts overlapping triggers: the first entry saves this side's speed limit and sets it to zero,
 * and the last exit restores it.
 */
using UnityEngine;

[System.Serializable]
public class Zderzak : MonoBehaviour
{
	public bool przod;
	[HideInInspector]
	public Fizyka fizyka;
	/// <summary>
	/// Nested overlaps keep the limit at zero until petla returns to zero.
	/// </summary>
	int petla;
	float wartosc;
	public void OnTriggerEnter(Collider other)
	{
		if(petla == 0)
		{
			Wartosc(0);
			if(fizyka.poslizgSila != 0)fizyka.poslizgSila = 0;
		}
		petla++;
	}
	public void Wartosc(float lokalna)
	{
		if(przod)
		{
			wartosc = fizyka.predkoscMaksymalna;
			fizyka.predkoscMaksymalna = lokalna;
			return;
		}
		wartosc = fizyka.wsteczny;
		fizyka.wsteczny = lokalna;
	}
	public void OnTriggerExit(Collider other)
	{
		petla--;
		if(petla == 0)Wartosc(wartosc);
	}
}
