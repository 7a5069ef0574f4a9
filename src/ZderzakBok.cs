/*
 * On entry while poslizgSila is nonzero, zeroes it and halves speed on fizyka.
 */
using UnityEngine;

[System.Serializable]
public class ZderzakBok : MonoBehaviour
{
	[HideInInspector]
	public Fizyka fizyka;

	public void OnTriggerEnter(Collider other)
	{
		if(fizyka.poslizgSila == 0)return;
		fizyka.poslizgSila = 0;
		fizyka.speed *= 0.5f;
	}
}
