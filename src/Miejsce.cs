using UnityEngine;
using UnityEngine.UI;
public class Miejsce : MonoBehaviour
{
    /// <summary>
    /// Set by Miasto: one reached junction-type piece per touching neighbour whose road leads to one.
    /// </summary>
    public Transform[] polaczenie;
}
