// Stand-in for the Unity engine (not the engine): the frame loop, coroutines, deferred destroys and
// Instantiate. The example drives it with Engine.Frame() and Engine.Quit().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> obiekty = new List<GameObject>();
        internal static readonly List<Coroutine> korutyny = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> zachowania = new List<MonoBehaviour>();
        static readonly List<(Object obiekt, double czas)> doZniszczenia = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> metody = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        public static int errors;

        internal static MethodInfo Metoda(Type typ, string nazwa)
        {
            if (!metody.TryGetValue((typ, nazwa), out MethodInfo m))
                metody[(typ, nazwa)] = m = typ.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.Name == nazwa && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return m;
        }

        internal static object Wywolaj(MethodInfo m, object cel, object[] argumenty)
        {
            try { return m.Invoke(cel, argumenty); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        // As in the engine, an exception in a script is logged and the frame goes on.
        public static void Bezpiecznie(string gdzie, Action akcja)
        {
            try { akcja(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException t) e = t.InnerException;
                errors++;
                Debug.Log("Exception in " + gdzie + ": " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault(l => !l.Contains("at System.") && !l.Contains("at UnityEngine.")));
            }
        }

        static List<MonoBehaviour> Aktywne()
        {
            zachowania.RemoveAll(b => !b);
            return zachowania.FindAll(b => b.enabled && b.gameObject.activeInHierarchy);
        }

        static void Wyslij(string nazwa)
        {
            foreach (MonoBehaviour b in Aktywne())
            {
                MethodInfo m = Metoda(b.GetType(), nazwa);
                if (b.wystartowany && b && m != null && m.GetParameters().Length == 0)
                    Bezpiecznie(b.GetType().Name + "." + nazwa, () => Wywolaj(m, b, null));
            }
        }

        // Start runs once before a behaviour's first FixedUpdate or Update; a returned IEnumerator
        // goes on as a coroutine.
        static void Startuj()
        {
            List<MonoBehaviour> nowe;
            while ((nowe = Aktywne().FindAll(b => !b.wystartowany)).Count > 0)
                foreach (MonoBehaviour b in nowe)
                {
                    b.wystartowany = true;
                    MethodInfo m = Metoda(b.GetType(), "Start");
                    if (m != null && m.GetParameters().Length == 0)
                        Bezpiecznie(b.GetType().Name + ".Start", () =>
                        {
                            if (Wywolaj(m, b, null) is IEnumerator e) Uruchom(b, e, "Start");
                        });
                }
        }

        /// <summary>
        /// One FixedUpdate and one physics step run per frame whenever timeScale is not 0. Unity
        /// instead runs as many fixed steps as the elapsed time calls for, possibly none.
        /// </summary>
        public static void Frame()
        {
            Time.czas += Time.deltaTime;
            Startuj();
            if (Time.timeScale != 0)
            {
                Wyslij("FixedUpdate");
                Bezpiecznie("physics", Physics.Krok);
                Wznow(k => k.czekanie is WaitForFixedUpdate);
            }
            Startuj();
            // Only Start, FixedUpdate and Update are sent here. Unity also calls LateUpdate after
            // Update each frame, which this loop never does.
            Wyslij("Update");
            Wznow(k => !(k.czekanie is WaitForFixedUpdate) && k.klatka < frame && Time.czas >= k.budzenie - 1e-6);
            Time.realny += 0.02;
            foreach (var z in doZniszczenia.Where(z => z.czas <= Time.realny + 1e-6).ToList())
            {
                doZniszczenia.Remove(z);
                Usun(z.obiekt);
            }
            SceneManagement.SceneManager.Laduj();
            frame++;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in zachowania.FindAll(b => b))
            {
                MethodInfo m = Metoda(b.GetType(), "OnApplicationQuit");
                if (m != null) Bezpiecznie(b.GetType().Name + ".OnApplicationQuit", () => Wywolaj(m, b, null));
            }
        }

        internal static Coroutine Uruchom(MonoBehaviour wlasciciel, IEnumerator przebieg, string nazwa)
        {
            Coroutine k = new Coroutine { wlasciciel = wlasciciel, przebieg = przebieg, nazwa = nazwa };
            korutyny.Add(k);
            Krok(k);
            return k;
        }

        static void Wznow(Func<Coroutine, bool> gotowa)
        {
            foreach (Coroutine k in korutyny.Where(gotowa).ToList())
                if (korutyny.Contains(k)) Bezpiecznie((k.nazwa ?? "coroutine") + " of " + k.wlasciciel.GetType().Name, () => Krok(k));
        }

        static void Krok(Coroutine k)
        {
            bool dalej = false;
            try { dalej = k.przebieg.MoveNext(); }
            finally { if (!dalej) korutyny.Remove(k); }
            if (!dalej) return;
            k.czekanie = k.przebieg.Current;
            k.klatka = frame;
            k.budzenie = Time.czas + (k.czekanie is WaitForSeconds w ? w.sekundy : 0);
        }

        internal static void Zniszcz(Object o, float czas)
        {
            if (o) doZniszczenia.Add((o, Time.realny + czas));
        }

        static void Usun(Object o)
        {
            if (!o) return;
            // Destroying only marks objects and unlinks them, and OnDestroy is never called. Unity
            // calls OnDestroy on destroyed behaviours.
            o.zniszczony = true;
            if (o is GameObject g)
            {
                foreach (Transform d in g.transform.dzieci.ToList()) Usun(d.gameObject);
                foreach (Component k in g.komponenty) k.zniszczony = true;
                g.transform.parent?.dzieci.Remove(g.transform);
                obiekty.Remove(g);
            }
            else if (o is Component c) c.gameObject.komponenty.Remove(c);
            korutyny.RemoveAll(k => !k.wlasciciel);
        }

        // A new run in the same process: nothing is kept.
        public static void Reset()
        {
            foreach (GameObject g in obiekty.Where(g => !g.transform.parent).ToList()) Usun(g);
            Wyczysc();
            korutyny.Clear();
            Time.timeScale = 1;
            errors = 0;
        }

        // Scene loading: every object that is not kept is destroyed at once.
        internal static void Wyczysc()
        {
            foreach (GameObject g in obiekty.Where(g => !g.transform.parent && !g.trwaly).ToList()) Usun(g);
            doZniszczenia.Clear();
        }

        // A prefab is kept out of the scene, as the engine keeps its assets.
        public static GameObject Prefab(GameObject g)
        {
            obiekty.Remove(g);
            zachowania.RemoveAll(b => b.gameObject == g);
            Physics.zderzacze.RemoveAll(k => k.gameObject == g);
            foreach (Transform d in g.transform.dzieci) Prefab(d.gameObject);
            return g;
        }

        internal static GameObject Klonuj(GameObject oryginal, Vector3 pozycja, Quaternion obrot)
        {
            Dictionary<Object, Object> mapa = new Dictionary<Object, Object>();
            GameObject kopia = Kopiuj(oryginal, mapa);
            kopia.name = oryginal.name + "(Clone)";
            kopia.transform.localScale = oryginal.transform.lossyScale;
            kopia.transform.position = pozycja;
            kopia.transform.rotation = obrot;
            foreach (var para in mapa.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type t = para.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Engine).Assembly))
                            f.SetValue(para.Value, Wartosc(f.GetValue(para.Key), mapa));
            return kopia;
        }

        static GameObject Kopiuj(GameObject oryginal, Dictionary<Object, Object> mapa)
        {
            GameObject kopia = new GameObject(oryginal.name, oryginal.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            kopia.layer = oryginal.layer;
            kopia.tag = oryginal.tag;
            kopia.aktywny = oryginal.aktywny;
            mapa[oryginal] = kopia;
            mapa[oryginal.transform] = kopia.transform;
            foreach (Component k in oryginal.komponenty.Where(k => !(k is Transform)))
            {
                Component nowy = kopia.AddComponent(k.GetType());
                if (k is Behaviour b) ((Behaviour)nowy).enabled = b.enabled;
                mapa[k] = nowy;
            }
            if (oryginal.transform is RectTransform r) ((RectTransform)kopia.transform).sizeDelta = r.sizeDelta;
            foreach (Transform d in oryginal.transform.dzieci)
            {
                Transform t = Kopiuj(d.gameObject, mapa).transform;
                t.SetParent(kopia.transform, false);
                t.localPosition = d.localPosition;
                t.localRotation = d.localRotation;
                t.localScale = d.localScale;
            }
            return kopia;
        }

        // Arrays and lists are copied, references inside the copied hierarchy point at the copies,
        // and materials become the copy's own.
        static object Wartosc(object v, Dictionary<Object, Object> mapa)
        {
            // Each clone gets a new copy of every material its fields refer to. Unity's
            // Instantiate keeps the reference to the same material asset.
            if (v is Material m) return new Material(m);
            if (v is Object o) return mapa.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a)
            {
                Array nowa = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) nowa.SetValue(Wartosc(a.GetValue(i), mapa), i);
                return nowa;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList nowa = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nowa.Add(Wartosc(e, mapa));
                return nowa;
            }
            return v;
        }
    }
}
