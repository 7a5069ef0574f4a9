using UnityEngine;
using UnityEngine.UI;
public class Miejsce : MonoBehaviour
{
    /// <summary>
    /// Set by Miasto: one reached junction-type piece per touching neighbour.
    /// </summary>
    public Transform[] polaczenie;
    public virtual void Main()
    {
    }
}
