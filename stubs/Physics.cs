// Stand-in for the Unity engine (not the engine): renderers, colliders and the physics queries and
// trigger events that src/ uses, computed from oriented boxes and spheres in the scene. There is no
// gravity and no collision response: the car is moved by the game's own code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each collider becomes a Bryla, an oriented box or a sphere, which is cached until its
    /// transform or sizes change. The queries test these shapes against a point, sphere, box or
    /// ray. Krok compares the trigger overlaps it finds with those of its previous call and sends
    /// enter and exit messages. A renderer's bounds and a MeshCollider's shape both come from a
    /// unit cube under the transform, not from any mesh.
    /// </summary>
    public class Renderer : Component
    {
        Material[] materialy = new Material[0];
        public Material[] materials { get => (Material[])materialy.Clone(); set => materialy = (Material[])value.Clone(); }
        /// <summary>
        /// The shared first element is returned as is, whereas Unity's material property gives a
        /// copy owned by this renderer, so a change here reaches every renderer that holds the same
        /// material.
        /// </summary>
        public Material material => materialy[0];

        // The world box of a unit cube under the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f));
                    for (int j = 0; j < 3; j++) { min[j] = Math.Min(min[j], p[j]); max[j] = Math.Max(max[j], p[j]); }
                }
                return new Bounds { center = (min + max) / 2, extents = (max - min) / 2 };
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 centerOfMass;
        public Vector3 position { get => transform.position; set => transform.position = value; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's transform, whereas Unity gives the transform of the attached
        /// Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => collider ? collider.transform : null;
    }

    // A box (axes and half sizes) or a sphere in world space.
    struct Bryla
    {
        public Vector3 c, e;
        public Vector3[] osie;
        public float r;
        public bool kula;
        // Radius of a sphere around the solid, for quick rejection.
        public float R => kula ? r : e.magnitude;

        public Vector3 Lokalnie(Vector3 p) { Vector3 d = p - c; return new Vector3(Vector3.Dot(d, osie[0]), Vector3.Dot(d, osie[1]), Vector3.Dot(d, osie[2])); }

        public float Odleglosc(Vector3 p)
        {
            if (kula) return Math.Max(0, Vector3.Distance(p, c) - r);
            Vector3 l = Lokalnie(p), z = Vector3.zero;
            for (int i = 0; i < 3; i++) z[i] = Math.Max(0, Math.Abs(l[i]) - e[i]);
            return z.magnitude;
        }

        public bool Zawiera(Vector3 p) => kula ? Vector3.Distance(p, c) < r : Odleglosc(p) == 0;

        // Half width of the solid along an axis.
        float Rzut(Vector3 os) => kula ? r : Math.Abs(Vector3.Dot(osie[0], os)) * e.x + Math.Abs(Vector3.Dot(osie[1], os)) * e.y + Math.Abs(Vector3.Dot(osie[2], os)) * e.z;

        public bool Styka(Bryla b)
        {
            if (kula) return b.Odleglosc(c) <= r;
            if (b.kula) return Odleglosc(b.c) <= b.r;
            if (Vector3.Distance(c, b.c) > R + b.R) return false;
            List<Vector3> testy = osie.Concat(b.osie).ToList();
            foreach (Vector3 u in osie) foreach (Vector3 v in b.osie) testy.Add(Vector3.Cross(u, v));
            foreach (Vector3 os in testy)
                if (os.magnitude > 1e-4f && Math.Abs(Vector3.Dot(b.c - c, os.normalized)) > Rzut(os.normalized) + b.Rzut(os.normalized)) return false;
            return true;
        }

        // Distance along the ray to the surface, or -1.
        public float Promien(Vector3 o, Vector3 d)
        {
            if (kula)
            {
                Vector3 m = o - c;
                float b = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - r * r, delta = b * b - q;
                return delta < 0 || -b + (float)Math.Sqrt(delta) < 0 ? -1 : Math.Max(0, -b - (float)Math.Sqrt(delta));
            }
            Vector3 lo = Lokalnie(o);
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float ld = Vector3.Dot(d, osie[i]);
                if (Math.Abs(ld) < 1e-8f) { if (Math.Abs(lo[i]) > e[i]) return -1; continue; }
                float t1 = (-e[i] - lo[i]) / ld, t2 = (e[i] - lo[i]) / ld;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        public static Bryla Pudlo(Vector3 c, Vector3 e, Quaternion q) =>
            new Bryla { c = c, e = new Vector3(Math.Abs(e.x), Math.Abs(e.y), Math.Abs(e.z)), osie = new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward } };
    }

    public class Collider : Component
    {
        public bool isTrigger;
        Bryla bryla;
        long stempel = -1;
        // Stamp of the last change of the collider's own sizes.
        protected long zmiana;
        protected T Zmien<T>(T wartosc) { zmiana = ++Transform.licznik; return wartosc; }

        // Recomputed only when the transform or the collider's sizes changed.
        internal Bryla Ksztalt()
        {
            if (Math.Max(zmiana, transform.Zmiana()) > stempel)
            {
                stempel = Transform.licznik;
                bryla = Oblicz();
            }
            return bryla;
        }
        internal virtual Bryla Oblicz() =>
            Bryla.Pudlo(transform.position, transform.lossyScale / 2, transform.rotation);
        internal Rigidbody Cialo()
        {
            for (Transform t = transform; t; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
            return null;
        }
    }

    public class MeshCollider : Collider { }

    public class BoxCollider : Collider
    {
        Vector3 srodek, rozmiar = Vector3.one;
        public Vector3 center { get => srodek; set => srodek = Zmien(value); }
        public Vector3 size { get => rozmiar; set => rozmiar = Zmien(value); }
        internal override Bryla Oblicz() =>
            Bryla.Pudlo(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size / 2), transform.rotation);
    }

    public class SphereCollider : Collider
    {
        float promien = 0.5f;
        public float radius { get => promien; set => promien = Zmien(value); }
        internal override Bryla Oblicz()
        {
            Vector3 s = transform.lossyScale;
            return new Bryla { kula = true, c = transform.position, r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
        }
    }

    public static class Physics
    {
        const int Domyslne = ~(1 << 2);
        internal static readonly List<Collider> zderzacze = new List<Collider>();
        static readonly HashSet<(int, int)> pominiete = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> styki = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int a, int b)
        {
            pominiete.Add((a, b));
            pominiete.Add((b, a));
        }

        static List<(Collider k, Bryla b)> Aktywne(int maska)
        {
            zderzacze.RemoveAll(k => !k);
            List<(Collider, Bryla)> wynik = new List<(Collider, Bryla)>(zderzacze.Count);
            foreach (Collider k in zderzacze)
                if ((maska & 1 << k.gameObject.layer) != 0 && k.gameObject.activeInHierarchy) wynik.Add((k, k.Ksztalt()));
            return wynik;
        }

        // A collider that holds the ray's origin is not hit, as in the engine.
        public static bool Raycast(Vector3 poczatek, Vector3 kierunek, out RaycastHit hit, float zasieg = float.PositiveInfinity, int maska = Domyslne)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            kierunek = kierunek.normalized;
            foreach (var (k, b) in Aktywne(maska))
            {
                Vector3 m = b.c - poczatek;
                float rzut = Vector3.Dot(m, kierunek), R = b.R;
                if (rzut < -R || rzut - R > hit.distance || Vector3.Dot(m, m) - rzut * rzut > R * R || b.Zawiera(poczatek)) continue;
                float t = b.Promien(poczatek, kierunek);
                if (t >= 0 && t <= zasieg && t < hit.distance) hit = new RaycastHit { distance = t, point = poczatek + kierunek * t, collider = k };
            }
            if (!hit.collider) hit = new RaycastHit();
            return hit.collider;
        }
        public static bool Raycast(Ray ray, out RaycastHit hit, float zasieg, int maska) => Raycast(ray.origin, ray.direction, out hit, zasieg, maska);

        public static Collider[] OverlapSphere(Vector3 srodek, float promien, int maska = ~0) =>
            Aktywne(maska).Where(x => x.b.Odleglosc(srodek) <= promien).Select(x => x.k).ToArray();
        public static bool CheckSphere(Vector3 srodek, float promien, int maska = Domyslne) => OverlapSphere(srodek, promien, maska).Length > 0;
        public static Collider[] OverlapBox(Vector3 srodek, Vector3 polowa, Quaternion obrot, int maska = ~0)
        {
            Bryla pudlo = Bryla.Pudlo(srodek, polowa, obrot);
            return Aktywne(maska).Where(x => pudlo.Styka(x.b)).Select(x => x.k).ToArray();
        }
        public static Collider[] OverlapBox(Vector3 srodek, Vector3 polowa) => OverlapBox(srodek, polowa, Quaternion.identity);
        public static bool CheckBox(Vector3 srodek, Vector3 polowa, Quaternion obrot, int maska) => OverlapBox(srodek, polowa, obrot, maska).Length > 0;

        // Trigger events: a trigger and a solid collider start or stop overlapping, one of them
        // has a Rigidbody and they do not share it.
        internal static void Krok()
        {
            var wszystkie = Aktywne(~0).Select(x => (x.k, x.b, c: x.k.Cialo())).ToList();
            var teraz = new HashSet<(Collider, Collider)>();
            foreach (var t in wszystkie.Where(x => x.k.isTrigger))
                foreach (var s in wszystkie.Where(x => !x.k.isTrigger))
                    if ((t.c || s.c) && t.c != s.c && !pominiete.Contains((t.k.gameObject.layer, s.k.gameObject.layer)) && t.b.Styka(s.b)) teraz.Add((t.k, s.k));
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay on every
            // physics step while a pair keeps overlapping.
            foreach (var para in teraz.Except(styki).ToList()) Zdarzenie("OnTriggerEnter", para);
            foreach (var para in styki.Except(teraz).Where(p => p.Item1 && p.Item2).ToList()) Zdarzenie("OnTriggerExit", para);
            styki = teraz;
        }

        static void Zdarzenie(string nazwa, (Collider wyzwalacz, Collider inny) para)
        {
            para.wyzwalacz.gameObject.SendMessage(nazwa, para.inny);
            if (para.inny) para.inny.gameObject.SendMessage(nazwa, para.wyzwalacz);
        }
    }
}
