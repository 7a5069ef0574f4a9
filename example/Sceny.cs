// The engine's part, and no more: each scene is built from blank placeholders (unit cubes, empty
// sprites), holding the objects and fields that the game's scripts look up.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each builder makes a scene from placeholder objects and assigns them to the fields of the game's
/// scripts. Rejestruj has to run before any scene is loaded, since it fills the scene slots. Both
/// scene builders call Ogolne, so every load makes a fresh set of road pieces and cars.
/// </summary>
public static class Sceny
{
	/// <summary>
	/// Layer 8 is the only layer that layer 10 still meets after Rejestruj. It is also left out of
	/// the panel's mask and is the whole of the video mask. Layer 11 is given to the editor's grid
	/// base and is the only bit of its sensor mask.
	/// </summary>
	public const int WarstwaAuto = 8, WarstwaSiatka = 11;
	// Scene 2 with the promo video on its game controller.
	public static bool wideo;

	/// <summary>
	/// Przyklad.Start calls this just before the first scene load. The layer loop leaves layer 10
	/// ignoring 31 of the 32 layers, itself included, so only the pair 10 and 8 can collide.
	/// </summary>
	public static void Rejestruj()
	{
		// The menu's own screen is not in this code.
		SceneManager.scenes[0] = () => { };
		// Slot 1 is the editor and slot 2 the race. Unless a scene option is given, Przyklad.Start
		// picks 1 for mode edytor and 2 otherwise.
		SceneManager.scenes[1] = Edytor;
		SceneManager.scenes[2] = Wyscig;
		// The project's physics settings: checkpoint detectors (layer 10) meet only the car's body.
		for (int warstwa = 0; warstwa < 32; warstwa++)
			if (warstwa != WarstwaAuto) Physics.IgnoreLayerCollision(10, warstwa);
		// Stored under its own name in Resources.prefabs, so a lookup of "Kierownica" finds it.
		// Prefab first takes it out of the live scene lists.
		Resources.prefabs["Kierownica"] = Engine.Prefab(new GameObject("Kierownica", typeof(RectTransform), typeof(Image), typeof(Kierownica)));
	}

	/// <summary>
	/// SetParent with false keeps the local pose as it is, so callers set localPosition afterwards.
	/// A null parent leaves the object at the scene root.
	/// </summary>
	static GameObject Obiekt(string nazwa, Transform rodzic, params Type[] komponenty)
	{
		GameObject g = new GameObject(nazwa, komponenty);
		g.transform.SetParent(rodzic, false);
		return g;
	}

	static GameObject Klocek(string nazwa, Transform rodzic, Vector3 pozycja, Vector3 skala, bool zderzenia, params string[] materialy)
	{
		GameObject g = Obiekt(nazwa, rodzic, typeof(MeshRenderer));
		g.transform.localPosition = pozycja;
		g.transform.localScale = skala;
		// One new Standard-shader material is made per name, in the given order, so a piece with
		// three names gets three material slots. The names are all that tells them apart.
		g.GetComponent<Renderer>().materials = Array.ConvertAll(materialy, m => new Material(Shader.Find("Standard")) { name = m });
		// Only pieces asked to collide get a MeshCollider.
		if (zderzenia) g.AddComponent<MeshCollider>();
		return g;
	}

	static Text Tekst(string nazwa, Transform rodzic, string tresc = "")
	{
		Text t = Obiekt(nazwa, rodzic, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		t.text = tresc;
		return t;
	}

	static Image Obraz(string nazwa, Transform rodzic) => Obiekt(nazwa, rodzic, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

	/// <summary>
	/// An inactive window hides every text under it from Przyklad.Ekran, which prints only objects
	/// active in the hierarchy.
	/// </summary>
	static GameObject Okno(string nazwa, Transform rodzic, bool aktywne)
	{
		GameObject g = Obiekt(nazwa, rodzic, typeof(RectTransform));
		g.SetActive(aktywne);
		return g;
	}

	// An input field shows its text in a child, as the engine's does.
	static InputField Pole(string nazwa, Transform rodzic)
	{
		InputField p = Obiekt(nazwa, rodzic, typeof(RectTransform), typeof(InputField), typeof(Image)).GetComponent<InputField>();
		// The text child is named Tekst, so the path of a field's text ends in "/Tekst".
		p.textComponent = Tekst("Tekst", p.transform);
		return p;
	}

	static Transform Kamera(Vector3 pozycja, Quaternion obrot)
	{
		GameObject k = new GameObject("Kamera", typeof(Camera));
		// The tag lets Camera.main, which MenuGlowne.CameraRatio uses, find this camera.
		k.tag = "MainCamera";
		k.transform.position = pozycja;
		k.transform.rotation = obrot;
		return k.transform;
	}

	// Child 0 is the joint marker: 0 start, 1 finish, 2 start and finish, 3 checkpoint.
	static GameObject Kawalek(int numer)
	{
		GameObject k = new GameObject(numer.ToString());
		// Pieces 0 to 3 name their marker by number and the rest use "Laczenie". For example,
		// Kawalek(2) gets marker "2" and a gate, and Kawalek(168) gets "Laczenie" and a building.
		Obiekt(numer < 4 ? numer.ToString() : "Laczenie", k.transform).transform.localPosition = new Vector3(0, 1.5f, 0);
		// The 10×1×10 road slab is centred at -0.5, so its top lies at local height 0.
		Klocek("Droga", k.transform, new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10), true, "Asfalt");
		if (numer == 2)
			Klocek("Brama", k.transform, new Vector3(0, 6, 5), new Vector3(10, 1, 1), false, "Brama", "SwiatlaCzerwone", "SwiatlaZielone");
		// Pieces above 166 in stage 1 are buildings.
		if (numer > 166)
			Klocek("Budynek", k.transform, new Vector3(0, 4, 0), new Vector3(8, 8, 8), true, "Sciana");
		// Taken out of the scene lists, so the piece is neither updated nor collided with until it
		// is cloned.
		return Engine.Prefab(k);
	}

	// Parts in the order Fizyka expects: body, then the front and rear wheels.
	static GameObject Auto(string nazwa, int rodzaj)
	{
		GameObject a = new GameObject(nazwa, typeof(Rigidbody), typeof(Fizyka));
		Fizyka f = a.GetComponent<Fizyka>();
		// Inicjalizator enables it when the countdown ends.
		f.enabled = false;
		f.predkoscMaksymalna = 0.5f;
		f.hamulecSila = 0.01f;
		f.etapyPrzyspieszenia = new float[] { 30, 70, 100 };
		f.wartoscPrzyspieszenia = new float[] { 40, 25, 12, 0 };
		// Kind 0 gives katSwiatla 0 and so no Swiatla child below. Kind 1 gives 30 and one such
		// child at (0, 1, 2).
		f.poslizgPodatnosc = rodzaj;
		f.katSwiatla = rodzaj * 30;
		f.pozycjaSwiatla = 0.5f;
		f.pozycjaKamery = new Vector3(0, 3, -7);
		f.pozycjaKameryMaska = new Vector3(0, 1.6f, 0.5f);
		Transform model = Obiekt("Elementy", a.transform).transform;
		Klocek("Nadwozie", model, new Vector3(0, 1, 0), new Vector3(2, 1, 4), false, "Lakier", "SwiatlaB", "SwiatlaCz");
		// Wheel i sits on the left (x = -1) when i is even and at the front (z = 1.4) when i < 2.
		// This gives KoloLP (-1, 0.5, 1.4), KoloPP (1, 0.5, 1.4), KoloLT (-1, 0.5, -1.4) and
		// KoloPT (1, 0.5, -1.4).
		string[] kola = { "KoloLP", "KoloPP", "KoloLT", "KoloPT" };
		for (int i = 0; i < 4; i++)
			Klocek(kola[i], model, new Vector3(i % 2 == 0 ? -1 : 1, 0.5f, i < 2 ? 1.4f : -1.4f), new Vector3(0.4f, 1, 1), false, "Opona");
		if (f.katSwiatla != 0)
			Obiekt("Swiatla", model).transform.localPosition = new Vector3(0, 1, 2);
		return Engine.Prefab(a);
	}

	static Ogolne Ogolne()
	{
		// Ogolne and its Zasoby share one object. Both scene builders hand the returned Ogolne to
		// their controller.
		GameObject g = new GameObject("Ogolne", typeof(Ogolne), typeof(Zasoby));
		Ogolne o = g.GetComponent<Ogolne>();
		Zasoby z = o.zasoby = g.GetComponent<Zasoby>();
		z.tor = new GameObject[8];
		// Stage 1 reaches the indices that Wybrzeze and Edytor.Budynek test.
		z.wybrzeze = new GameObject[170];
		// There are 170 pieces, indices 0 to 169, so 167 to 169 carry buildings. The first 8
		// indices also fill tor, but with separate instances from a second Kawalek call.
		for (int i = 0; i < z.wybrzeze.Length; i++)
		{
			z.wybrzeze[i] = Kawalek(i);
			if (i < z.tor.Length) z.tor[i] = Kawalek(i);
		}
		// One icon per piece, so each icon array matches its piece array in length and index.
		z.torIkony = Array.ConvertAll(z.tor, k => new Sprite());
		z.wybrzezeIkony = Array.ConvertAll(z.wybrzeze, k => new Sprite());
		z.torWarunek = new[] { 2, 2, 2, 2 };
		z.wybrzezeWarunek = new[] { 42, 42, 43, 43 };
		// Bolid is kind 0 and Terenowka kind 1, which sets their slip value and whether they get
		// lights.
		o.auto = new[] { Auto("Bolid", 0), Auto("Terenowka", 1) };
		o.autaEtap = new[] { new Vector2(0, 2), new Vector2(0, 2) };
		return o;
	}

	// Grass, ramps, sides, sea, water, pillar plate, then the pieces that replace 133-143.
	static GameObject[] Platformy()
	{
		// Indices 0 to 5 take these names, and 6 to 15 become Zamiennik6 to Zamiennik15.
		string[] nazwy = { "Platforma", "Rampa", "Bok", "Morze", "Woda", "Plyta" };
		GameObject[] p = new GameObject[16];
		for (int i = 0; i < p.Length; i++)
		{
			GameObject g = new GameObject(i < nazwy.Length ? nazwy[i] : "Zamiennik" + i);
			// Only the grass at index 0 and the pieces from index 6 on get colliders. Each piece
			// takes its own material, "Material" plus its index.
			Klocek(i == 0 ? "Trawa" : "Model", g.transform, new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10), i == 0 || i >= nazwy.Length, "Material" + i);
			p[i] = Engine.Prefab(g);
		}
		return p;
	}

	static void Wyscig()
	{
		Ogolne ogolne = Ogolne();
		Transform kamera = Kamera(Vector3.zero, Quaternion.identity);
		// The canvas is a child of the camera, so UI paths start with Kamera/Canvas.
		Transform canvas = Obiekt("Canvas", kamera, typeof(RectTransform), typeof(Canvas)).transform;
		Text fps = Tekst("Fps", canvas);
		fps.gameObject.AddComponent<Fps>().tekst = fps;

		// The three controller scripts share one object, tagged so that a lookup by GameController
		// finds it.
		GameObject gc = new GameObject("GameController", typeof(Panel), typeof(Inicjalizator), typeof(Pogoda));
		gc.tag = "GameController";
		Panel panel = gc.GetComponent<Panel>();
		// This mask covers every layer but 2, 8, 9 and 10. The bits 4 + 256 + 512 + 1024 = 1796
		// are cleared, giving -1797.
		panel.maskaIgnorGracz = ~(1 << 2 | 1 << WarstwaAuto | 1 << 9 | 1 << 10);
		panel.kamera = kamera;
		// Only Start is active at load. Gra, Pauza and Wyniki wait inactive.
		GameObject gra = Okno("Gra", canvas, false);
		Obraz("PoleKierownicy", gra.transform);
		Obraz("Strzalki", gra.transform);
		panel.predkosciomierz = Tekst("Predkosc", gra.transform);
		panel.aktualnyCzas = Tekst("Czas", gra.transform);
		panel.okrazeniaText = Tekst("Okrazenia", gra.transform);
		panel.czasPunktKontrolny = Tekst("PunktKontrolny", gra.transform);
		// Disabled, so Przyklad.Ekran skips it until a script enables it.
		panel.czasPunktKontrolny.enabled = false;
		GameObject pauza = Okno("Pauza", canvas, false);
		Obiekt("EventSystem", pauza.transform);
		Tekst("Napis", pauza.transform, "Pause");
		GameObject start = Okno("Start", canvas, true);
		GameObject wyniki = Okno("Wyniki", canvas, false);
		Transform tabela = Obiekt("Tabela", wyniki.transform).transform;
		// The field "0" inside object "0" has the path Wyniki/Tabela/0/0, and its text sits at
		// Wyniki/Tabela/0/0/Tekst.
		Pole("0", Obiekt("0", tabela).transform);
		Tekst("CzasGracza", tabela);
		Klocek("GTC", wyniki.transform, Vector3.zero, Vector3.one, false, "Medal").SetActive(false);
		Obiekt("Oswietlenie", wyniki.transform, typeof(Light)).SetActive(false);
		// Indices are 0 Gra, 1 Pauza, 2 Start and 3 Wyniki.
		panel.okno = new[] { gra, pauza, start, wyniki };

		Inicjalizator inicjalizator = gc.GetComponent<Inicjalizator>();
		inicjalizator.ogolne = ogolne;
		inicjalizator.odliczanie = Tekst("Odliczanie", start.transform);
		inicjalizator.platformy = Platformy();

		Pogoda pogoda = gc.GetComponent<Pogoda>();
		// Disabled, so the frame loop neither starts nor updates it until it is enabled.
		pogoda.enabled = false;
		pogoda.kamera = kamera.GetComponent<Camera>();
		pogoda.slonce = new GameObject("Slonce", typeof(Light)).GetComponent<Light>();
		pogoda.swiatloReflektor = Engine.Prefab(new GameObject("Reflektor", typeof(Light)));

		if (wideo)
		{
			// Added to the controller object itself, so Przyklad.Ekran finds the Panel beside it
			// with GetComponent.
			WideoPromocyjne w = gc.AddComponent<WideoPromocyjne>();
			w.kamera = new GameObject("KameraWideo", typeof(Camera)).transform;
			// Layer 8 only, value 256.
			w.maska = 1 << WarstwaAuto;
		}
	}

	// The camera looks 45 degrees down at the pivot on the grid, 14 units ahead.
	static void Edytor()
	{
		Ogolne ogolne = Ogolne();
		Transform kamera = Kamera(new Vector3(0, 10, -10), Quaternion.Euler(45, 0, 0));
		Obiekt("KameraF", kamera, typeof(Camera));
		Transform canvas = Obiekt("Canvas", kamera, typeof(RectTransform), typeof(Canvas)).transform;
		Transform punkt = Obiekt("PunktObiekt", kamera).transform;
		// 14.142136 is 10·√2, the distance from (0, 10, -10) to the origin along the 45-degree
		// view. The pivot therefore starts at world (0, 0, 0) on the grid base.
		punkt.localPosition = new Vector3(0, 0, 14.142136f);

		Edytor e = new GameObject("Edytor", typeof(Edytor)).GetComponent<Edytor>();
		e.ogolne = ogolne;
		// Layer 11 is the layer given to the grid base below, so this mask selects only the base
		// among the objects built here.
		e.maskaSensor = 1 << WarstwaSiatka;
		e.maskaRay = 1 << 2;
		// Value 1 is layer 0 alone, just as 1 << 2 above is layer 2 alone.
		e.maskaOtoczenie = 1;
		e.kolorAktywnosc = Color.white;
		e.kolorDezaktywnosc = Color.grey;
		e.punktObiekt = punkt;
		// Nine windows: 0 Pasek, 1 to 4 the categories, 5 Komunikat, 6 Opis, 7 Zapis and 8 Auta.
		GameObject[] okna = new GameObject[9];
		Transform pasek = (okna[0] = Okno("Pasek", canvas, true)).transform;
		for (int q = 0; q < 4; q++) Obraz("Przycisk" + q, pasek);
		e.obrotTekst = Tekst("Obrot", pasek);
		e.wysokoscTekst = Tekst("Wysokosc", pasek);
		e.obrotKameraTekst = new[] { Tekst("KameraX", pasek), Tekst("KameraY", pasek) };
		e.bulldozerObraz = Obraz("Spychacz", pasek);
		e.strzalkaDolObraz = Obraz("StrzalkaDol", pasek);
		e.przywracanieObraz = Obraz("Przywracanie", pasek);
		// Camera buttons: the name is the angle, the parent the axis.
		foreach (string os in new[] { "X", "Y" })
		{
			// Each axis object holds children "15" and "-15", giving paths such as Pasek/Y/-15.
			Transform t = Obiekt(os, pasek).transform;
			Obiekt("15", t);
			Obiekt("-15", t);
		}
		Obiekt("Domyslne", pasek);
		for (int q = 1; q <= 4; q++) okna[q] = Okno("Kategoria" + q, canvas, false);
		// Only the first category window gets an icon.
		Obraz("Ikona", okna[1].transform);
		okna[5] = Okno("Komunikat", canvas, false);
		e.komunikatTekst = Tekst("Tresc", okna[5].transform);
		// Description fields; the hint shows the loaded or default value.
		okna[6] = Okno("Opis", canvas, false);
		// The two arrays pair by index: Okrazenia 3, Czas 12, Pogoda 0.
		string[] pola = { "Okrazenia", "Czas", "Pogoda" }, domyslne = { "3", "12", "0" };
		e.informacje = new Text[3];
		e.informacjeUkryte = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// Every field is named Pole under an object named after its entry, for example
			// Opis/Czas/Pole. Przyklad.Znajdz therefore needs that parent in the path to tell the
			// fields apart.
			InputField p = Pole("Pole", Obiekt(pola[i], okna[6].transform).transform);
			// informacje holds the field's own text child. informacjeUkryte holds the hint text
			// that sits beside it under the same field.
			e.informacje[i] = p.textComponent;
			e.informacjeUkryte[i] = Tekst("Podpowiedz", p.transform, domyslne[i]);
		}
		okna[7] = Okno("Zapis", canvas, false);
		// Open at the start: Edytor.Start reads the texts of the car icons, which an inactive
		// window would hide.
		okna[8] = Okno("Auta", canvas, true);
		Tekst("Nazwa", Obiekt("Auto", okna[8].transform, typeof(RectTransform)).transform);
		e.okno = okna;
		GameObject podstawa = Klocek("Podstawa", null, Vector3.zero, new Vector3(200, 0.01f, 200), true, "Siatka");
		podstawa.layer = WarstwaSiatka;
		e.podstawa = podstawa.transform;
		GameObject potwierdzenie = Klocek("Potwierdzenie", null, Vector3.zero, Vector3.one * 0.5f, false, "Znacznik");
		potwierdzenie.SetActive(false);
		e.potwierdzenie = potwierdzenie.transform;
	}

	// A ring of city road pieces, 10 units each, with junction-type pieces at the corners and two
	// side by side.
	public static void Miasto()
	{
		Transform miasto = new GameObject("Miasto", typeof(Miasto)).transform;
		// Rows run from far to near. Row z lands at world z (2 - z)·10 and column x at x·10, so
		// the first row lies at z = 20 and the first R of the last row at (20, 0, 0). S, D, Z and
		// R index the name list, while '.' gives -1 and leaves a gap.
		string[] plan = { "SDDDDZ", "D....D", "SDRZDR" };
		for (int z = 0; z < plan.Length; z++)
			for (int x = 0; x < plan[z].Length; x++)
			{
				int rodzaj = "SDZR".IndexOf(plan[z][x]);
				if (rodzaj >= 0)
					Klocek("Miasto" + new[] { "Skrzyzowanie", "Droga", "Zakret", "Rondo" }[rodzaj], miasto, new Vector3(x, 0, plan.Length - 1 - z) * 10, new Vector3(10, 1, 10), false, "Beton");
			}
	}

	public static void Wysokosc()
	{
		// Przyklad.Start calls this after loading the scene and running one frame, so the object
		// joins the scene already in place.
		new GameObject("Funkcje", typeof(Funkcje)).GetComponent<Funkcje>().nazwa = "ZmianaWysokosc";
	}
}
