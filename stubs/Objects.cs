// Stand-in for the Unity engine (not the engine): objects, components, behaviours and transforms,
// with only the members that src/ and example/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects, components and transforms live in plain lists: each new game object joins
    /// Engine.obiekty, and attaching a component also adds colliders to Physics and behaviours to
    /// Engine so that their loops see them. An object whose destroyed flag is set tests false and
    /// compares equal to null. Transform stores only local values and a change stamp that physics
    /// reads, and world position, rotation and scale are derived up the parent chain on every read.
    /// </summary>
    public class HideInInspector : Attribute { }

    public class Object
    {
        string nazwa = "";
        internal bool zniszczony;

        public virtual string name { get => nazwa; set => nazwa = value; }

        // A destroyed object equals null, as in the engine.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.zniszczony;
        public static bool operator ==(Object a, Object b) => (!a && !b) || ReferenceEquals(a, b) && a;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object b ? this == b : !this && o == null;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o) => Engine.Zniszcz(o, 0);
        public static void Destroy(Object o, float czas) => Engine.Zniszcz(o, czas);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).trwaly = true;
        public static GameObject Instantiate(GameObject oryginal) => Engine.Klonuj(oryginal, oryginal.transform.position, oryginal.transform.rotation);
        public static GameObject Instantiate(GameObject oryginal, Vector3 pozycja, Quaternion obrot) => Engine.Klonuj(oryginal, pozycja, obrot);
        public static T FindObjectOfType<T>() where T : Component =>
            Engine.obiekty.Where(g => g.activeInHierarchy).SelectMany(g => g.komponenty).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> komponenty = new List<Component>();
        internal bool aktywny = true, trwaly;
        public Transform transform { get; }
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Dolacz(transform);
            Engine.obiekty.Add(this);
            foreach (Type t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => aktywny;
        public bool activeInHierarchy => aktywny && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes, so no behaviour gets OnEnable or OnDisable, which Unity sends
        /// when activation changes.
        /// </summary>
        public void SetActive(bool wartosc) => aktywny = wartosc;

        internal void Dolacz(Component k)
        {
            k.gameObject = this;
            komponenty.Add(k);
            if (k is Collider c) Physics.zderzacze.Add(c);
            if (k is MonoBehaviour b) Engine.zachowania.Add(b);
        }

        // As the engine's serializer does, public array and list fields start empty, not null.
        public Component AddComponent(Type typ)
        {
            Component k = (Component)Activator.CreateInstance(typ);
            foreach (FieldInfo f in typ.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (f.GetValue(k) == null && (f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
                    f.SetValue(k, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
            Dolacz(k);
            return k;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type typ) => komponenty.FirstOrDefault(k => k && typ.IsInstanceOfType(k));
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public T[] GetComponents<T>() where T : Component => komponenty.OfType<T>().Where(k => k).ToArray();

        // Depth first in sibling order, this object first; inactive ones are skipped as in the engine.
        internal IEnumerable<Component> Wszystkie(Type typ)
        {
            if (!activeInHierarchy) yield break;
            foreach (Component k in komponenty) if (k && typ.IsInstanceOfType(k)) yield return k;
            foreach (Transform dziecko in transform.dzieci.ToList())
                foreach (Component k in dziecko.gameObject.Wszystkie(typ)) yield return k;
        }
        public T GetComponentInChildren<T>() where T : Component => (T)Wszystkie(typeof(T)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() where T : Component => Wszystkie(typeof(T)).Cast<T>().ToArray();

        public void SendMessage(string metoda) => SendMessage(metoda, null);
        /// <summary>
        /// A method name that no behaviour has is passed over silently, whereas Unity's default
        /// options log an error when nothing receives the message.
        /// </summary>
        public void SendMessage(string metoda, object argument)
        {
            foreach (MonoBehaviour b in komponenty.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = Engine.Metoda(b.GetType(), metoda);
                if (m != null) Engine.Wywolaj(m, b, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
        }

        /// <summary>
        /// A tag that matches nothing gives null in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.obiekty.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
        public void SendMessage(string metoda) => gameObject.SendMessage(metoda, null);
        public void SendMessage(string metoda, object argument) => gameObject.SendMessage(metoda, argument);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool wystartowany;

        public Coroutine StartCoroutine(IEnumerator przebieg) => Engine.Uruchom(this, przebieg, null);
        public Coroutine StartCoroutine(string metoda) => StartCoroutine(metoda, null);
        public Coroutine StartCoroutine(string metoda, object argument)
        {
            MethodInfo m = Engine.Metoda(GetType(), metoda);
            object[] argumenty = m.GetParameters().Length == 0 ? null : new[] { argument };
            return Engine.Uruchom(this, (IEnumerator)Engine.Wywolaj(m, this, argumenty), metoda);
        }
        public void StopCoroutine(string metoda) => Engine.korutyny.RemoveAll(k => k.wlasciciel == this && k.nazwa == metoda);
    }

    public class Coroutine
    {
        internal MonoBehaviour wlasciciel;
        internal IEnumerator przebieg;
        internal string nazwa;
        internal object czekanie;
        internal double budzenie;
        internal int klatka;
    }

    public class WaitForSeconds
    {
        internal readonly float sekundy;
        public WaitForSeconds(float seconds) => sekundy = seconds;
    }
    public class WaitForEndOfFrame { }
    public class WaitForFixedUpdate { }

    public class Transform : Component
    {
        Transform rodzic;
        internal readonly List<Transform> dzieci = new List<Transform>();
        Vector3 pozycja, skala = Vector3.one;
        Quaternion obrot = Quaternion.identity;
        // Stamp of the last change, so that physics can keep the shapes of what did not move.
        internal static long licznik;
        long zmiana;

        internal long Zmiana() => rodzic ? Math.Max(zmiana, rodzic.Zmiana()) : zmiana;
        public Vector3 localPosition { get => pozycja; set { pozycja = value; zmiana = ++licznik; } }
        public Quaternion localRotation { get => obrot; set { obrot = value; zmiana = ++licznik; } }
        public Vector3 localScale { get => skala; set { skala = value; zmiana = ++licznik; } }

        public Transform parent { get => rodzic; set => SetParent(value); }
        public void SetParent(Transform nowy) => SetParent(nowy, true);
        public void SetParent(Transform nowy, bool zachowajSwiat)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            rodzic?.dzieci.Remove(this);
            rodzic = nowy;
            zmiana = ++licznik;
            nowy?.dzieci.Add(this);
            if (!zachowajSwiat) return;
            position = p;
            rotation = r;
            Vector3 sr = nowy ? nowy.lossyScale : Vector3.one;
            localScale = new Vector3(s.x / sr.x, s.y / sr.y, s.z / sr.z);
        }

        public int childCount => dzieci.Count;
        public Transform GetChild(int i) => dzieci[i];
        /// <summary>
        /// Only direct children are matched by exact name, whereas Unity's Find also follows
        /// slash-separated paths into grandchildren.
        /// </summary>
        public Transform Find(string nazwa) => dzieci.FirstOrDefault(d => d.name == nazwa);
        /// <summary>
        /// Only children of a parent are reordered here; a root transform has no sibling list,
        /// whereas Unity orders scene roots as well.
        /// </summary>
        public void SetSiblingIndex(int i)
        {
            rodzic.dzieci.Remove(this);
            rodzic.dzieci.Insert(Math.Min(i, rodzic.dzieci.Count), this);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 lokalny = localPosition + localRotation * Vector3.Scale(localScale, p);
            return rodzic ? rodzic.TransformPoint(lokalny) : lokalny;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (rodzic) p = rodzic.InverseTransformPoint(p);
            p = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        public Vector3 position
        {
            get => rodzic ? rodzic.TransformPoint(localPosition) : localPosition;
            set => localPosition = rodzic ? rodzic.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => rodzic ? rodzic.rotation * localRotation : localRotation;
            set => localRotation = rodzic ? Quaternion.Inverse(rodzic.rotation) * value : value;
        }
        public Vector3 lossyScale => rodzic ? Vector3.Scale(rodzic.lossyScale, localScale) : localScale;
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void Rotate(Vector3 katy) => localRotation = localRotation * Quaternion.Euler(katy);
        public void RotateAround(Vector3 punkt, Vector3 os, float kat)
        {
            Quaternion q = Quaternion.AngleAxis(kat, os);
            position = punkt + q * (position - punkt);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 cel) => rotation = Quaternion.LookRotation(cel - position, Vector3.up);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
