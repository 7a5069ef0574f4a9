using UnityEngine;
/// <summary>
/// Adds no behaviour.
/// </summary>
[System.Serializable]
public class LOD : MonoBehaviour
{
}
