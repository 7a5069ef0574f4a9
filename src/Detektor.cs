/*
 * Reports each trigger entry to the assigned panel, passing this detector's id.
 */
using System;
using UnityEngine;

[Serializable]
public class Detektor : MonoBehaviour
{
    public int id;
    [HideInInspector]
    public Panel panel;

    public virtual void OnTriggerEnter(Collider other) => panel.PunktKontrolny(id);
}
