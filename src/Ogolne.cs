/*
 * Holds Inspector-set data: a Zasoby reference, a GameObject array and a Vector2 array.
 */
using UnityEngine;
using UnityEngine.UI;
public class Ogolne : MonoBehaviour
{
    public Zasoby zasoby;
    public GameObject[] auto;
    public Vector2[] autaEtap;
}
