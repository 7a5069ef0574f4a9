using UnityEngine;
/// <summary>
/// Adds no behaviour; Main is empty.
/// </summary>
[System.Serializable]
public class LOD : MonoBehaviour
{
public virtual void Main()
{
}
}
