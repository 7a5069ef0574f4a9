/*
 * On Start, gives every direct child a MeshCollider, then links each child whose name marks it as
 * a junction, bend or roundabout to the junction-type pieces its roads lead to. Touching
 * neighbours are found with a box overlap, and each neighbour whose name contains "Miasto" is
 * followed by repeated raycasts until another junction-type piece or nothing is hit. Each hit is
 * stored in a Miejsce component added to the starting piece. The colliders must exist before
 * SiatkaMiasta runs, because overlaps and raycasts find only colliders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Miasto : MonoBehaviour
{
    public virtual void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.AddComponent<MeshCollider>();
        }
        SiatkaMiasta();
    }
    public virtual void SiatkaMiasta()
    {
        // This empty object is used only for aiming: it is moved to each piece and turned with
        // LookAt so that its forward gives the ray direction.
        Transform transformSiatki = new GameObject().transform;
        Transform element;
        bool spr;
        for (int i = 0; i < transform.childCount; i++)
        {
            element = transform.GetChild(i);
            transformSiatki.position = element.position;
            spr = Sprawdzanie(element.name);

            if (spr)
            {
                Vector3 pozycja = element.position;
                List<Transform> polaczone = new List<Transform>();
                // Renderer half-extents grow by 10% so that pieces that only touch are caught;
                // extents (5,1,5) become (5.5,1.1,5.5).
                Collider[] zetknieni = Physics.OverlapBox(element.position, element.GetComponent<Renderer>().bounds.extents * 1.1f);
                for (int i2 = 0; i2 < zetknieni.Length; i2++)
                {
                    // The overlap also returns the piece's own collider.
                    if (zetknieni[i2].transform == element) continue;
                    if (!zetknieni[i2].transform.name.Contains("Miasto")) continue;
                    Vector3 punktSpr = pozycja;
                    // The direction is set once per neighbour; the walk below moves only the ray
                    // origin.
                    transformSiatki.LookAt(zetknieni[i2].transform.position);
                    RaycastHit raycastHit = new RaycastHit();
                    // Steps from this piece along the road, piece by piece, until a junction, bend
                    // or roundabout is hit, or nothing.
                    while (true)
                    {
                        Physics.Raycast(punktSpr, transformSiatki.forward, out raycastHit);
                        if (!raycastHit.transform) break;
                        if (Sprawdzanie(raycastHit.transform.name)) break;
                        punktSpr = raycastHit.transform.position;
                    }
                    // A ray that hit nothing leaves the transform null, so dead ends add no link.
                    if (raycastHit.transform) polaczone.Add(raycastHit.transform);
                }
                Miejsce miejsce = element.gameObject.AddComponent<Miejsce>();
                miejsce.polaczenie = polaczone.ToArray();
            }
        }
        Destroy(transformSiatki.gameObject);
    }
    public virtual bool Sprawdzanie(string nazwa)
    {
        // Case-sensitive substring match anywhere in the name.
        return nazwa.Contains("Skrzyzowanie") || nazwa.Contains("Zakret") || nazwa.Contains("Rondo");
    }
}
