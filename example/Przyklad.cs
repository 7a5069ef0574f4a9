// The engine's part, and no more: sets what the main menu would have chosen, loads the scene, runs
// the input script frame by frame as a device and the event system would, and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Przyklad
{
	// Touches held at the end of the last step.
	static List<Vector2> dotyki = new List<Vector2>();

	public static void Main(string[] args)
	{
		Dictionary<string, string> opcje = new Dictionary<string, string>();
		for (int i = 0; i < args.Length; i++)
			opcje[args[i].TrimStart('-')] = i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[++i] : "";
		Start(opcje);
		if (opcje.TryGetValue("wejscie", out string skrypt))
			foreach (string linia in File.ReadAllLines(skrypt)) Wykonaj(linia);
		Ekran();
		Engine.Quit();
	}

	static string Opcja(Dictionary<string, string> opcje, string nazwa, string domyslna) => opcje.TryGetValue(nazwa, out string v) ? v : domyslna;

	public static void Start(Dictionary<string, string> opcje)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		dotyki.Clear();
		string tryb = Opcja(opcje, "tryb", "swobodny"), uklad = Opcja(opcje, "uklad", "");
		MenuGlowne.etap = int.Parse(Opcja(opcje, "etap", "0"));
		MenuGlowne.sciezka = Opcja(opcje, "mapa", "trasa.txt");
		MenuGlowne.oknoKampania = tryb == "kampania";
		MenuGlowne.oknoEdytor = tryb == "edytor";
		MenuGlowne.edytor = !opcje.ContainsKey("dotyk");
		// The menu's density scale: 1 at 160 dpi.
		MenuGlowne.dpi = Screen.dpi / 160;
		MenuGlowne.cienie = true;
		if (opcje.TryGetValue("sterowanie", out string sterowanie)) PlayerPrefs.SetInt("Ustawienia0", int.Parse(sterowanie));
		Sceny.wideo = uklad == "wideo";
		Sceny.Rejestruj();
		// The menu's persistent object: music and the ad service.
		GameObject trwaly = new GameObject("Muzyka", typeof(AudioSource), typeof(Dzwiek), typeof(Reklamy));
		UnityEngine.Object.DontDestroyOnLoad(trwaly);
		Dzwiek dzwiek = trwaly.GetComponent<Dzwiek>();
		dzwiek.dzwiek = trwaly.GetComponent<AudioSource>();
		dzwiek.menu = new[] { AudioClip.Create("Menu0", 3 * 44100, 1, 44100, false) };
		dzwiek.gra = Enumerable.Range(0, 3).Select(i => AudioClip.Create("Gra" + i, (3 + i) * 44100, 1, 44100, false)).ToArray();
		MenuGlowne.belneBex = trwaly;
		MenuGlowne.LadowanieScena(int.Parse(Opcja(opcje, "scena", tryb == "edytor" ? "1" : "2")));
		Engine.Frame();
		if (uklad == "miasto") Sceny.Miasto();
		if (uklad == "wysokosc") Sceny.Wysokosc();
	}

	public static void Wykonaj(string linia)
	{
		string[] s = linia.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (s.Length == 0 || s[0].StartsWith("#")) return;
		if (s[0] == "ekran") Ekran();
		else if (s[0] == "pisz") Znajdz(s[1]).GetComponent<InputField>().text = string.Join(" ", s.Skip(2));
		else if (s[0] == "wywolaj") Wywolaj(s[1], s[2], s.Length > 3 ? s[3] : null);
		else Klatki(int.Parse(s[0]), s.Skip(1).ToArray());
	}

	// Path of a point that moves from a to b over the step, as "x,y" or "x,y>x,y".
	static Vector2 Punkt(string wartosc, int klatka, int ilosc)
	{
		Vector2[] p = wartosc.Split('>').Select(c => c.Split(',')).Select(c => new Vector2(float.Parse(c[0]), float.Parse(c[1]))).ToArray();
		return p.Length == 1 || ilosc == 1 ? p[p.Length - 1] : p[0] + (p[1] - p[0]) * ((float)klatka / (ilosc - 1));
	}

	// Nothing is held or pressed; the mouse stays where it is.
	static void Pusc()
	{
		Input.keysDown.Clear();
		Input.mouseButtonsDown.Clear();
		Input.axes.Clear();
		Input.mouseScrollDelta = Vector2.zero;
		Input.touches = new Touch[0];
	}

	static void Klatki(int ilosc, string[] stan)
	{
		for (int klatka = 0; klatka < ilosc; klatka++)
		{
			bool pierwsza = klatka == 0;
			Pusc();
			List<Touch> nowe = new List<Touch>();
			foreach (string t in stan)
			{
				string[] kv = t.Split('=', 2);
				string wartosc = kv.Length > 1 ? kv[1] : "1";
				if (kv[0] == "dotyk")
				{
					Vector2 p = Punkt(wartosc, klatka, ilosc);
					int i = nowe.Count;
					Touch d = new Touch { position = p, deltaTime = 0.02f, phase = TouchPhase.Began };
					if (i < dotyki.Count)
					{
						d.deltaPosition = p - dotyki[i];
						d.phase = d.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
					}
					nowe.Add(d);
				}
				else if (kv[0] == "mysz") Input.mousePosition = Punkt(wartosc, klatka, ilosc);
				else if (kv[0] == "klik") { if (pierwsza) Input.mouseButtonsDown.Add(int.Parse(wartosc)); }
				else if (kv[0] == "kolko") { if (pierwsza) Input.mouseScrollDelta = new Vector2(0, float.Parse(wartosc)); }
				else if (Enum.TryParse(kv[0], out KeyCode k)) { if (pierwsza) Input.keysDown.Add(k); }
				else Input.axes[kv[0]] = float.Parse(wartosc);
			}
			// A touch that this step no longer holds ends on its first frame.
			List<Touch> wszystkie = new List<Touch>(nowe);
			if (pierwsza)
				for (int i = nowe.Count; i < dotyki.Count; i++) wszystkie.Add(new Touch { position = dotyki[i], phase = TouchPhase.Ended, deltaTime = 0.02f });
			Input.touches = wszystkie.ToArray();
			dotyki = nowe.Select(d => d.position).ToList();
			Engine.Frame();
		}
		Pusc();
	}

	// A UI handler called as the event system calls a button's: the argument is an object's path
	// or a number. The frame then runs.
	static void Wywolaj(string sciezka, string metoda, string argument)
	{
		foreach (MonoBehaviour b in Znajdz(sciezka).GetComponents<MonoBehaviour>())
		{
			MethodInfo m = b.GetType().GetMethod(metoda);
			if (m == null) continue;
			Type typ = m.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
			object wartosc = typ == null ? null
				: typ == typeof(int) ? int.Parse(argument)
				: typ == typeof(float) ? float.Parse(argument)
				: typ == typeof(GameObject) ? Znajdz(argument)
				: argument == null ? null : (object)Znajdz(argument).GetComponent(typ);
			Engine.Bezpiecznie(b.GetType().Name + "." + metoda, () => m.Invoke(b, typ == null ? null : new[] { wartosc }));
			break;
		}
		Klatki(1, new string[0]);
	}

	static IEnumerable<(string sciezka, GameObject obiekt)> Drzewo(Transform t, string sciezka)
	{
		yield return (sciezka, t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			foreach (var d in Drzewo(t.GetChild(i), sciezka + "/" + t.GetChild(i).name)) yield return d;
	}

	static IEnumerable<(string sciezka, GameObject obiekt)> Scena() =>
		SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(g => Drzewo(g.transform, g.name));

	// The first object whose path ends with the given one, e.g. "Wyniki/Tabela/1/2".
	public static GameObject Znajdz(string sciezka) =>
		Scena().First(o => o.sciezka == sciezka || o.sciezka.EndsWith("/" + sciezka)).obiekt;

	// The screen: the scene number and every active text.
	public static void Ekran()
	{
		Console.WriteLine("== ekran, scena " + SceneManager.GetActiveScene().buildIndex + " ==");
		foreach (var (sciezka, obiekt) in Scena().Where(o => o.obiekt.activeInHierarchy))
			foreach (Text t in obiekt.GetComponents<Text>().Where(t => t.enabled))
				Console.WriteLine(sciezka + ": " + t.text);
		// What the city tool and the promo video show.
		foreach (Miejsce m in Scena().Select(o => o.obiekt.GetComponent<Miejsce>()).Where(m => m))
			Console.WriteLine("Miejsce " + Nazwa(m.transform) + " -> " + string.Join(", ", m.polaczenie.Select(Nazwa)));
		WideoPromocyjne wideo = UnityEngine.Object.FindObjectOfType<WideoPromocyjne>();
		if (wideo)
			Console.WriteLine("Wideo: kamera " + wideo.kamera.position + " przy " + Nazwa(wideo.kamera.parent) + ", auto " + Nazwa(wideo.GetComponent<Panel>().fizyka?.transform));
	}

	static string Nazwa(Transform t) => t ? t.name + " " + t.position : "brak";
}
