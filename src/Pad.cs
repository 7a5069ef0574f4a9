/*
 * Each frame copies LewyX into kierunek, button A into gaz and X into hamulec on this object's
 * Fizyka.
 */
using UnityEngine;
using UnityEngine.UI;
public class Pad : MonoBehaviour
{
    private Fizyka fizyka;
    public virtual void Start()
    {
        fizyka = GetComponent<Fizyka>();
    }
    public virtual void Update()
    {
        fizyka.kierunek = Input.GetAxis("LewyX");
        fizyka.gaz = Input.GetButton("A");
        fizyka.hamulec = Input.GetButton("X");
    }
}
