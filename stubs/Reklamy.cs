// Stand-in for the ad service (not the service): the object that receives "Reklama" shows no ad
// and only says that one was asked for.
using UnityEngine;

public class Reklamy : MonoBehaviour
{
    public void Reklama() => Debug.Log("Reklama: ad requested (ad service stand-in, nothing shown)");
}
