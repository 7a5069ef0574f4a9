/*
 * Holds paired arrays of objects, icons and ints for two sets, chosen by id.
 */
using UnityEngine;

[System.Serializable]
public class Zasoby : MonoBehaviour
{
	public GameObject[] tor,wybrzeze;
	public Sprite[] torIkony,wybrzezeIkony;
	public int[] torWarunek,wybrzezeWarunek;
	public GameObject[] Obiekty(int id)
	{
		// 0 picks tor, 1 wybrzeze, any other id null.
		return id == 0 ? tor : id == 1 ? wybrzeze : null;
	}
	public Sprite[] Ikony(int id)
	{
		return id == 0 ? torIkony : id == 1 ? wybrzezeIkony : null;
	}
	public int[] Warunek(int id)
	{
		return id == 0 ? torWarunek : id == 1 ? wybrzezeWarunek : null;
	}
}
