/*
 * Runs a grid-based map editor: it builds icon palettes, lets the player place, rotate, lift and
 * bulldoze prefab pieces with mouse or touch, keeps an undo list, and saves or loads the map as a
 * semicolon-separated text file. Start reads settings from MenuGlowne, builds the palettes, loads
 * the file, and then Update routes input to Myszka, Dotyk or Multi while panel 0 is open. Choosing
 * a palette icon makes a translucent preview (edytowany); ZmianaPozycji tests its footprint and
 * colours it green or red. NowyElement and UsunElement change the map under mapa and record steps
 * that Przywracanie replays. Start and finish markers are tracked in punktyStartowe by
 * ElementWspolne.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[Serializable()]
public class Edytor : MonoBehaviour
{
	/// <summary>
	/// Panels by index: 0 is the map view whose input Update handles, 1 to 4 are the palettes built
	/// in Start, 5 shows messages from Komunikat, and 8 lists the cars.
	/// </summary>
	public GameObject[] okno;
	public LayerMask maskaSensor;
	public LayerMask maskaRay;
	public LayerMask maskaOtoczenie;
	public Color kolorAktywnosc;
	public Color kolorDezaktywnosc;
	public Text komunikatTekst;
	public Text obrotTekst;
	public Text wysokoscTekst;
	public Text[] obrotKameraTekst;
	public Text[] informacje;
	public Text[] informacjeUkryte;
	public Image bulldozerObraz;
	public Image strzalkaDolObraz;
	public Image przywracanieObraz;
	public Transform podstawa;
	public Transform punktObiekt;
	public Transform potwierdzenie;
	public Ogolne ogolne;
	[HideInInspector()]
	public GameObject[] obiekty;
	/// <summary>
	/// Stack of previously open panel indices; Cofnij pops it to go back one panel.
	/// </summary>
	private List<int> aktywnosc = new List<int>();
	private int auto;
	private bool bulldozer = true;
	private bool edytor;
	private Transform edytowany;
	private int etap;
	private float dpi;
	private Camera kamera;
	private Camera kameraF;
	private Transform kameraObiekt;
	private Vector2 kameraOs;
	private Vector2 kameraOsPoczatek;
	private float kameraRozmiar;
	/// <summary>
	/// Undo steps as "kind;object;x;y*8;z;rotation" strings, where kind 0 is a placement and 1 a
	/// removal; ZapisanieKroku caps the list at 14 entries.
	/// </summary>
	private List<string> kroki = new List<string>();
	private int limitDol;
	private int limitGora;
	private int limitPrawo;
	private Transform mapa;
	private int mapaId;
	private float obrot;
	private bool odmowaZezwolenia;
	/// <summary>
	/// Frame countdown that stops a touch release from counting as a tap right after a drag, a
	/// pinch or a panel change.
	/// </summary>
	private int okres;
	public Transform[] punktyTest;
	/// <summary>
	/// Index 0 is set while a start marker is on the map, index 1 while a finish marker is.
	/// </summary>
	private bool[] punktyStartowe = new bool[2];
	private Color[] tablicaKolorGreen;
	private Color[] tablicaKolorRed;
	private Material[] tablicaMaterial;
	private string sciezka;
	private Vector3 staraPozycja;
	private int stareOkno;
	private Transform staryTekst;
	/// <summary>
	/// Palette index of the chosen piece; -1 means nothing is chosen yet, and NowyElement then
	/// refuses to place.
	/// </summary>
	private int wybranyObiekt = -1;
	private string wynikiTekst = string.Empty;
	private int wyslana;
	private float wysokosc;
	/// <summary>
	/// Height change per step; Start lowers it to 0.25 when etap is 1.
	/// </summary>
	private float wysokoscMnoznik = 0.5f;
	public virtual void Start()
	{
		MenuGlowne.CameraRatio();
		edytor = MenuGlowne.edytor;
		dpi = MenuGlowne.dpi;
		etap = MenuGlowne.etap;
		mapaId = MenuGlowne.mapa;
		sciezka = MenuGlowne.sciezka;
		kamera = Camera.main;
		kameraObiekt = kamera.transform;
		kameraF = kameraObiekt.GetChild(0).GetComponent<Camera>();
		kameraRozmiar = kamera.fieldOfView;
		// Pointer bands that WarunekLimit rejects; on a 1920x1080 screen limitDol is 183,
		// limitGora 864 and limitPrawo 1632.
		limitDol = (int)(Screen.height * 0.17f);
		limitGora = (int)(Screen.height * 0.8f);
		limitPrawo = (int)(Screen.width * 0.85f);
		mapa = new GameObject().transform;
		mapa.name = "Mapa";
		obiekty = ogolne.zasoby.Obiekty(etap);
		Sprite[] ikony = ogolne.zasoby.Ikony(etap);
		int[] warunek = ogolne.zasoby.Warunek(etap);
		GameObject ikona = okno[1].transform.GetChild(0).gameObject;
		// i runs on across all four categories, so each icon's name is its global index into
		// obiekty.
		int i = 0;
		for (int q = 0; q < 4; q++)
		{
			// The category button takes the sprite of the first icon in that category, because i
			// has not advanced yet.
			okno[0].transform.GetChild(q).GetComponent<Image>().sprite = ikony[i];
			Transform okn = okno[q + 1].transform;
			int[] pozycjaIk = PozycjaIkona(warunek[q]);
			// Offsets that centre the grid; for 5 icons PozycjaIkona gives {3,2}, os is {1,1.5},
			// and the columns land at -1, 0, 1 and the rows at 0.5 and -0.5.
			float[] os = new float []{pozycjaIk[0] * 0.5f - 0.5f, pozycjaIk[1] * 0.5f + 0.5f};
			okn.GetComponent<RectTransform>().sizeDelta = new Vector2(pozycjaIk[0], pozycjaIk[1]) * 1.6f;
			int y = 0;
			int x = 0;
			for (int j = 0; j < warunek[q]; j++)
			{
				Transform obr = Instantiate(ikona).transform;
				obr.SetParent(okn);
				// Wraps to a new row once the column count reaches the grid width.
				if (x == pozycjaIk[0])
				{
					x = 0;
					y++;
				}
				obr.localPosition = new Vector2(x - os[0], pozycjaIk[1] - y - os[1]) * 1.5f;
				obr.localRotation = Quaternion.identity;
				obr.GetComponent<Image>().sprite = ikony[i];
				// WybranyObiekt reads this name back with Int32.Parse.
				obr.name = i.ToString();
				x++;
				i++;
			}
		}
		Destroy(ikona.gameObject);
		Transform oknos = okno[8].transform;
		ikona = oknos.GetChild(0).gameObject;
		// x and y of the vector bound the car indices for this etap, lower inclusive and upper
		// exclusive; each entry is named with its car index for WyborAuta.
		Vector2 o = ogolne.autaEtap[etap];
		int[] pozycja = PozycjaIkona((int)(o.y - o.x));
		float[] oss = new float []{pozycja[0] * 0.5f - 0.5f, pozycja[1] * 0.5f + 0.5f};
		int wiersz = 0;
		int kolumna = 0;
		for (int j = (int)o.x; j < o.y; j++)
		{
			Transform obr = Instantiate(ikona).transform;
			obr.SetParent(oknos);
			if (kolumna == pozycja[0])
			{
				kolumna = 0;
				wiersz++;
			}
			// Columns are spaced 2.5 times wider than palette icons to fit text labels.
			obr.localPosition = new Vector2((kolumna - oss[0]) * 2.5f, pozycja[1] - wiersz - oss[1]) * 1.5f;
			obr.localRotation = Quaternion.identity;
			obr.GetComponentInChildren<Text>().text = ogolne.auto[j].name;
			obr.name = j.ToString();
			kolumna++;
		}
		Destroy(ikona.gameObject);
		// Only the touch path uses the confirmation marker, which Dotyk treats as the tap that
		// places a piece.
		if (edytor)
		{
			Destroy(potwierdzenie.gameObject);
		}
		if (etap == 1)
		{
			wysokoscMnoznik = 0.25f;
		}
		// Loading comes first, so the flags and texts it sets exist before the UI is refreshed.
		Wczytywanie();
		// bulldozer starts true, so this call dims the button and leaves the editor in placement
		// mode.
		Bulldozer(bulldozerObraz);
		Wysokosc(0);
		przywracanieObraz.color = kolorDezaktywnosc;
		kameraOs = kameraObiekt.eulerAngles;
		kameraOsPoczatek = kameraOs;
		ObracanieKamera(null);
	}
	
	/// <summary>
	/// Grows the columns and rows in turn, capped at 11 and 6, until their product covers ilosc; 5
	/// gives {3,2}, and 0 gives {0,0}.
	/// </summary>
	public virtual int[] PozycjaIkona(int ilosc)
	{
		int[] proporcja = new int []{11, 6};
		int[] ile = new int[2];
		int i = 0;
		while (ile[0] * ile[1] < ilosc)
		{
			ile[i] = Mathf.Clamp(ile[i] + 1, 0, proporcja[i]);
			i = (int)Mathf.Repeat(i + 1, 2);
		}
		return ile;
	}
	
	// UPDATE //
	
	public virtual void Update()
	{
		// Map input is handled only while panel 0 is open; okres counts down only on frames with
		// no touches.
		if (stareOkno == 0)
		{
			if (edytor)
			{
				Myszka();
			}
			else
			{
				if (Input.touchCount == 1)
				{
					Dotyk();
				}
				else
				{
					if (Input.touchCount == 2)
					{
						Multi();
					}
					else
					{
						if (okres > 0)
						{
							okres--;
						}
					}
				}
			}
		}
		else
		{
			// Keeps the first frames after a panel closes from turning a release into a tap.
			okres = 10;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Cofnij();
		}
		// Snaps the base marker to the whole-number cell under punktObiekt, at the current height.
		podstawa.position = new Vector3(Mathf.Round(punktObiekt.position.x), wysokosc, Mathf.Round(punktObiekt.position.z));
	}
	/// <summary>
	/// Builds the translucent preview for the tapped palette icon. Test points are sampled before
	/// the preview shrinks, and colliders are removed after that, so the preview never blocks the
	/// overlap tests.
	/// </summary>
	public virtual void WybranyObiekt(Transform obiekt)
	{
		int obiektId = Int32.Parse(obiekt.name);
		// Closes the palette first; choosing the current piece again keeps the existing preview.
		Cofnij();
		if (wybranyObiekt == obiektId)
		{
			return;
		}
		wybranyObiekt = obiektId;
		if (edytowany)
		{
			// Destroy is delayed slightly so the old preview stays until the new one exists.
			Destroy(edytowany.gameObject, 0.01f);
		}
		edytowany = Instantiate(obiekty[wybranyObiekt]).transform;
		Collider[] ramki = edytowany.GetComponentsInChildren<Collider>();
		// ramka //
		for (int i = 0; i < ramki.Length; i++)
		{
			Component item = ramki[i];
			// Layer 2 is Unity's built-in Ignore Raycast layer.
			item.gameObject.layer = 2;
		}
		if (potwierdzenie)
		{
			potwierdzenie.SetParent(edytowany);
		}
		List<Transform> punktyTestL = new List<Transform>();
		int odleglosc = 40;
		// Samples a 9x9x9 grid of offsets spaced 10 apart and keeps those whose 4.4-radius sphere
		// hits maskaRay; these child points form the footprint that later tests use.
		for (int x = -odleglosc; x <= odleglosc; x += 10)
		{
			for (int y = -odleglosc; y <= odleglosc; y += 10)
			{
				for (int z = -odleglosc; z <= odleglosc; z += 10)
				{
					Vector3 pozycja = new Vector3(x, y, z);
					if (!(Physics.CheckSphere(pozycja, 4.4f, maskaRay)))
					{
						continue;
					}
					Transform test = new GameObject().transform;
					test.parent = edytowany;
					test.localPosition = pozycja;
					punktyTestL.Add(test);
				}
			}
		}
		punktyTest = punktyTestL.ToArray();
		// Shrinking by 10 turns the 10-unit sample spacing into 1 unit and the 4.4 radius into the
		// 0.44 used in ZmianaPozycji.
		edytowany.localScale = edytowany.localScale / 10;
		if (potwierdzenie)
		{
			// Scaling up by 10 cancels the parent's shrink, so the marker keeps its size.
			potwierdzenie.localScale = potwierdzenie.localScale * 10;
			potwierdzenie.localPosition = new Vector2(punktyTestL[(punktyTestL.Count - 1)].localPosition.x + 10, 0);
			if (!potwierdzenie.gameObject.activeSelf)
			{
				potwierdzenie.gameObject.SetActive(true);
			}
		}
		for (int i = 0; i < ramki.Length; i++)
		{
			Component item = ramki[i];
			// Removes the colliders so the preview is not found by later overlap checks.
			Destroy(item);
		}
		// tablica kolorow //
		List<Material> materialy = new List<Material>();
		Renderer[] renderery = edytowany.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderery.Length; i++)
		{
			foreach (Material material in renderery[i].materials)
			{
				materialy.Add(material);
			}
		}
		int ilosc = materialy.Count;
		tablicaKolorGreen = new Color[ilosc];
		tablicaKolorRed = new Color[ilosc];
		tablicaMaterial = new Material[ilosc];
		for (int i = 0; i < ilosc; i++)
		{
			Material mat = materialy[i];
			Color kolorMaterialu = mat.color;
			// Alpha 0.6 makes the preview see-through; the green tint keeps only the green
			// channel, and the red tint adds 0.4 to red.
			kolorMaterialu.a = 0.6f;
			mat.color = kolorMaterialu;
			Color kol = mat.color;
			tablicaKolorGreen[i] = new Color(0, kol.g, 0, kol.a);
			tablicaKolorRed[i] = new Color(kol.r + 0.4f, 0, 0, kol.a);
			tablicaMaterial[i] = mat;
			// Materials move to a transparent shader so the alpha shows.
			mat.shader = Shader.Find("Legacy Shaders/Transparent/Diffuse");
		}
		edytowany.rotation = Quaternion.Euler(0, obrot, 0);
		// Reuses the last verdict until the next ZmianaPozycji call recomputes it.
		if (odmowaZezwolenia)
		{
			ElementKolor(tablicaKolorRed);
		}
		else
		{
			ElementKolor(tablicaKolorGreen);
		}
		PrzemieszczaniePotwierdzenia();
	}
	/// <summary>
	/// Steps one unit to the right of the preview until no test point sits there, using Unity's
	/// approximate Vector3 equality, then lays the marker flat.
	/// </summary>
	public virtual void PrzemieszczaniePotwierdzenia()
	{
		if (!potwierdzenie)
		{
			return;
		}
		Vector3 pozycja = edytowany.position;
		bool blad;
		while (true)
		{
			blad = false;
			pozycja += Vector3.right;
			for (int i = 0; i < punktyTest.Length; i++)
			{
				if (punktyTest[i].position == pozycja)
				{
					blad = true;
					break;
				}
			}
			if (!blad)
			{
				break;
			}
		}
		potwierdzenie.position = pozycja;
		potwierdzenie.rotation = Quaternion.Euler(-90, 0, 0);
	}
	/// <summary>
	/// kolor must line up with tablicaMaterial; both arrays are built together in WybranyObiekt.
	/// </summary>
	public virtual void ElementKolor(Color[] kolor)
	{
		for (int m = 0; m < tablicaMaterial.Length; m++)
		{
			tablicaMaterial[m].color = kolor[m];
		}
	}
	/// <summary>
	/// Places the chosen piece. zapisywanie is true for player input; undo replays pass false,
	/// which skips the red check and the recording.
	/// </summary>
	public virtual void NowyElement(Vector3 pozycja, bool zapisywanie)
	{
		// A red preview or no chosen piece blocks player placement.
		if (zapisywanie)
		{
			if (odmowaZezwolenia || (wybranyObiekt < 0))
			{
				return;
			}
		}
		GameObject wzor = obiekty[wybranyObiekt];
		if (!(ElementWspolne(wzor, false)))
		{
			return;
		}
		RaycastHit budynek;
		// Building pieces drop onto whatever lies below them instead of the chosen height: a hit
		// at y 2.3 gives round(18.4)/8 = 2.25, and no hit gives 0.
		if (Budynek())
		{
			Vector3 gora = new Vector3(pozycja.x, 1000, pozycja.z);
			if (Physics.Raycast(gora, Vector3.down, out budynek, 1000, maskaOtoczenie))
			{
				pozycja.y = Mathf.Round(budynek.point.y * 8) / 8;
			}
			else
			{
				pozycja.y = 0;
			}
		}
		GameObject obiekt = Instantiate(wzor, pozycja, Quaternion.Euler(0, obrot, 0));
		// The name holds the palette index, which UsunElement and Zapisywanie parse back.
		obiekt.name = wybranyObiekt + string.Empty;
		obiekt.transform.parent = mapa;
		obiekt.transform.localScale = obiekt.transform.localScale / 10;
		if (zapisywanie)
		{
			ZapisanieKroku(0, wybranyObiekt, pozycja, (int)obrot);
		}
		if (!edytor)
		{
			// Re-tests the preview at the placed spot, so its colour takes the new piece into
			// account.
			ZmianaPozycji(pozycja);
		}
	}
	public virtual void UsunElement(Vector3 pozycja, bool zapisywanie)
	{
		// A 0.44 sphere matches one grid cell; the first collider found decides which piece goes.
		Collider[] sasiedzi = Physics.OverlapSphere(pozycja, 0.44f, maskaOtoczenie);
		if (sasiedzi.Length == 0)
		{
			return;
		}
		// A collider's parent is taken as the piece root, whose name is its palette index.
		Transform element = sasiedzi[0].transform.parent;
		Destroy(element.gameObject);
		// Clears any start or finish flag the piece carried.
		ElementWspolne(element.gameObject, true);
		if (zapisywanie)
		{
			ZapisanieKroku(1, Int32.Parse(element.name), element.position, (int)Mathf.Round(element.eulerAngles.y));
		}
	}
	/// <summary>
	/// Moves the preview and tests every footprint point against the surroundings; building pieces
	/// skip the test and always count as allowed.
	/// </summary>
	public virtual void ZmianaPozycji(Vector3 pozycja)
	{
		if (!edytowany)
		{
			return;
		}
		edytowany.position = pozycja;
		bool blad = false;
		if (!(Budynek()))
		{
			for (int i = 0; i < punktyTest.Length; i++)
			{
				if (Physics.CheckSphere(punktyTest[i].position, 0.44f, maskaOtoczenie))
				{
					blad = true;
					break;
				}
			}
		}
		// Recolours only when the verdict flips, which spares material writes on most frames.
		if (odmowaZezwolenia == blad)
		{
			return;
		}
		if (blad)
		{
			ElementKolor(tablicaKolorRed);
		}
		else
		{
			ElementKolor(tablicaKolorGreen);
		}
		odmowaZezwolenia = blad;
	}
	/// <summary>
	/// True only for palette indices above 166 while etap is 1.
	/// </summary>
	public virtual bool Budynek()
	{
		return (etap == 1) && (wybranyObiekt > 166);
	}
	/// <summary>
	/// Wraps the angle in 90-degree steps: 270+90 gives 0, and 0-90 gives 270.
	/// </summary>
	public virtual void Obrot(int wartosc)
	{
		obrot += wartosc;
		if (!(obrot < 360))
		{
			obrot = 0;
		}
		else if (!(obrot >= 0))
		{
			obrot = 270;
		}
		if (edytowany)
		{
			edytowany.rotation = Quaternion.Euler(0, obrot, 0);
			if (potwierdzenie)
			{
				PrzemieszczaniePotwierdzenia();
			}
		}
		obrotTekst.text = Convert.ToString(obrot) + "°";
	}
	/// <summary>
	/// wartosc is counted in steps, so -1 with a 0.5 multiplier lowers by 0.5. Rounding to
	/// hundredths keeps repeated additions exact. Wysokosc(0) from Start only refreshes the arrow
	/// and label.
	/// </summary>
	public virtual void Wysokosc(float wartosc)
	{
		wartosc *= wysokoscMnoznik;
		float sprawdzWysokosc = Mathf.Round((wysokosc + wartosc) * 100) / 100;
		// Etap 0 rejects any nonzero change but lets the zero refresh through.
		if ((wartosc != 0) && (etap == 0))
		{
			Komunikat("Can't change height in this world");
		}
		else
		{
			// The down arrow is dimmed at ground level and lit on the first step above it.
			if (sprawdzWysokosc >= 0)
			{
				if (sprawdzWysokosc == 0)
				{
					strzalkaDolObraz.color = kolorDezaktywnosc;
				}
				else
				{
					if (sprawdzWysokosc == wysokoscMnoznik)
					{
						strzalkaDolObraz.color = kolorAktywnosc;
					}
				}
				wysokosc = sprawdzWysokosc;
				Vector3 pozycjaKamery = kameraObiekt.position;
				pozycjaKamery.y += wartosc;
				kameraObiekt.position = pozycjaKamery;
				if (edytowany)
				{
					Vector3 pozycjaEdytowanego = edytowany.position;
					pozycjaEdytowanego.y += wartosc;
					edytowany.position = pozycjaEdytowanego;
					ZmianaPozycji(edytowany.position);
				}
				WysokoscTekst();
			}
			else
			{
				Komunikat("Can't go any deeper");
			}
		}
	}
	/// <summary>
	/// Shows height as a step count: 0.75 with a 0.25 multiplier displays 3.
	/// </summary>
	public virtual void WysokoscTekst()
	{
		string tekst = Convert.ToString(wysokosc * (1f / wysokoscMnoznik));
		wysokoscTekst.text = tekst.Replace("x", "\n");
	}
	/// <summary>
	/// Toggles between placing and bulldozing. The colour and the preview's visibility follow the
	/// state before the flip, so leaving bulldozer mode shows the preview again.
	/// </summary>
	public virtual void Bulldozer(Image obrazek)
	{
		if (bulldozer)
		{
			obrazek.color = kolorDezaktywnosc;
		}
		else
		{
			obrazek.color = new Color32(225, 0, 0, 255);
		}
		if (edytowany)
		{
			edytowany.gameObject.SetActive(bulldozer);
		}
		bulldozer = !bulldozer;
	}
	/// <summary>
	/// Records one undoable step; the first step lights the undo button.
	/// </summary>
	public virtual void ZapisanieKroku(int id, int i, Vector3 pozycja, int zwrot)
	{
		if (kroki.Count == 0)
		{
			przywracanieObraz.color = kolorAktywnosc;
		}
		// The y value is stored times eight so quarter steps and buildings snapped to eighths
		// survive the integer parse in Przywracanie, which divides it back. x and z are assumed
		// whole because WskazanyPunkt rounds them.
		kroki.Add(id + ";" + i + ";" + pozycja.x + ";" + (pozycja.y * 8) + ";" + pozycja.z + ";" + zwrot);
		// Reaching 15 drops the oldest, so at most 14 steps are kept.
		if (kroki.Count == 15)
		{
			kroki.RemoveAt(0);
		}
	}
	/// <summary>
	/// Undoes the newest step and dims the button when that step was the last one.
	/// </summary>
	public virtual void Przywracanie()
	{
		int index = kroki.Count - 1;
		if (index < 1)
		{
			przywracanieObraz.color = kolorDezaktywnosc;
			if (index < 0)
			{
				return;
			}
		}
		int[] krok = TablicaINT(kroki[index]);
		Vector3 pozycjaPrzywracania = new Vector3(krok[2], krok[3] * 0.125f, krok[4]);
		// A removal is undone by placing the recorded piece again; wybranyObiekt and obrot are
		// swapped in for the call and then restored. A placement is undone by removing whatever
		// sits at the recorded spot.
		if (krok[0] == 1)
		{
			int obiekt = wybranyObiekt;
			float zwrot = obrot;
			wybranyObiekt = krok[1];
			obrot = krok[5];
			// y was stored times eight, so a stored 2 comes back as 0.25.
			NowyElement(pozycjaPrzywracania, false);
			wybranyObiekt = obiekt;
			obrot = zwrot;
		}
		else
		{
			UsunElement(pozycjaPrzywracania, false);
		}
		kroki.RemoveAt(index);
	}
	/// <summary>
	/// Orbits the camera around punktObiekt. The button's name is the angle change, and a parent
	/// named "X" means pitch, otherwise yaw. Null or "Domyslne" undoes the accumulated angles and
	/// resets to the start.
	/// </summary>
	public virtual void ObracanieKamera(Transform obiekt)
	{
		Vector3 punkt = punktObiekt.position;
		float wartoscObrotu = 0;
		Vector3 wektor = Vector3.zero;
		if (obiekt && (obiekt.name != "Domyslne"))
		{
			wartoscObrotu = Int32.Parse(obiekt.name);
			wektor = Vector3.up;
			if (obiekt.parent.name == "X")
			{
				// Pitch stays within 45 to 90; pressing further at a limit does nothing.
				if (((kameraOs.x == 45) && (wartoscObrotu < 0)) || ((kameraOs.x == 90) && !(wartoscObrotu <= 0)))
				{
					return;
				}
				kameraOs.x = Mathf.Clamp(kameraOs.x + wartoscObrotu, 45, 90);
				wektor = Vector3.right;
			}
			else
			{
				kameraOs.y = Mathf.Repeat(kameraOs.y + wartoscObrotu, 360);
			}
		}
		else
		{
			// Rotates back by the accumulated difference; wartoscObrotu stays 0, so the later
			// RotateAround does nothing.
			kameraObiekt.RotateAround(punkt, Vector3.right, kameraOsPoczatek.x - kameraOs.x);
			kameraObiekt.RotateAround(punkt, Vector3.up, kameraOsPoczatek.y - kameraOs.y);
			kameraOs = kameraOsPoczatek;
			Cofnij();
		}
		obrotKameraTekst[0].text = Convert.ToString(kameraOs.x) + "°";
		obrotKameraTekst[1].text = Convert.ToString(kameraOs.y) + "°";
		// Orbits the position, then sets an exact rotation so small float errors cannot pile up.
		kameraObiekt.RotateAround(punkt, wektor, wartoscObrotu);
		kameraObiekt.rotation = Quaternion.Euler(kameraOs.x, kameraOs.y, 0);
		Vector3 katy = punktObiekt.localEulerAngles;
		// The point's local pitch is the negative of the camera pitch; Myszka and Dotyk pan along
		// its right and forward vectors.
		katy.x = -kameraOs.x;
		punktObiekt.localEulerAngles = katy;
	}
	/// <summary>
	/// Panning and zoom apply on every frame; the pointer-band check gates only preview movement
	/// and clicks.
	/// </summary>
	public virtual void Myszka()
	{
		Vector3 mysza = Input.mousePosition;
		// The "LewyX" and "LewyY" axes pan along punktObiekt's right and forward.
		kameraObiekt.position = kameraObiekt.position + (Input.GetAxis("LewyX") * punktObiekt.right + Input.GetAxis("LewyY") * punktObiekt.forward);
		float scroll = Input.mouseScrollDelta.y;
		if (scroll != 0)
		{
			// Each scroll notch changes the field of view by 5, within 10 to 60, on both cameras.
			kameraRozmiar = Mathf.Clamp(kameraRozmiar - (scroll * 5), 10, 60);
			kamera.fieldOfView = kameraRozmiar;
			kameraF.fieldOfView = kameraRozmiar;
		}
		if (!(WarunekLimit(mysza)))
		{
			return;
		}
		Vector3 pozycjaWskazania = WskazanyPunkt(mysza);
		if (!bulldozer)
		{
			ZmianaPozycji(pozycjaWskazania);
		}
		if (Input.GetMouseButtonDown(0))
		{
			if (bulldozer)
			{
				UsunElement(pozycjaWskazania, true);
			}
			else
			{
				NowyElement(pozycjaWskazania, true);
			}
		}
		if (Input.GetMouseButtonDown(1))
		{
			Obrot(90);
		}
	}
	/// <summary>
	/// Rejects the bottom strip and the top-right corner where the on-screen controls sit.
	/// </summary>
	public virtual bool WarunekLimit(Vector2 pozycja)
	{
		return !((pozycja.y < limitDol) || ((pozycja.y > limitGora) && (pozycja.x > limitPrawo)));
	}
	/// <summary>
	/// On a miss the hit point stays zero, giving (0, wysokosc, 0). x and z are rounded to whole
	/// cells, and y is the current height, not the hit height.
	/// </summary>
	public virtual Vector3 WskazanyPunkt(Vector2 pozycja)
	{
		Ray wskaznik = Camera.main.ScreenPointToRay(pozycja);
		RaycastHit sensor;
		Physics.Raycast(wskaznik, out sensor, float.PositiveInfinity, maskaSensor);
		Vector3 punkt = sensor.point;
		return new Vector3(Mathf.Round(punkt.x), wysokosc, Mathf.Round(punkt.z));
	}
	/// <summary>
	/// One finger pans when it moves more than 0.75*dpi pixels per frame. A release with okres run
	/// out is a tap that bulldozes, moves the preview, or, on the confirmation marker, places at
	/// the previous tap's cell.
	/// </summary>
	public virtual void Dotyk()
	{
		Touch dotyk = Input.GetTouch(0);
		Vector3 pozycja = dotyk.position;
		if (!(WarunekLimit(pozycja)))
		{
			return;
		}
		if (dotyk.phase == TouchPhase.Moved)
		{
			if (dotyk.deltaPosition.magnitude > 0.75f * dpi)
			{
				// Normalises the touch delta to this frame's length; a zero, NaN or infinite ratio
				// falls back to 0.1.
				float mnoznik = Time.deltaTime / dotyk.deltaTime;
				if ((mnoznik == 0) || Single.IsNaN(mnoznik) || Single.IsInfinity(mnoznik))
				{
					mnoznik = 0.1f;
				}
				Vector2 predkosc = dotyk.deltaPosition * mnoznik;
				// Pan speed scales with field of view, so zoomed-in views pan more finely.
				float skala = ((kameraRozmiar / 60) * 0.025f) * dpi;
				kameraObiekt.position = kameraObiekt.position - (predkosc.x * skala * punktObiekt.right + predkosc.y * skala * punktObiekt.forward);
				okres = 4;
				return;
			}
		}
		else
		{
			// okres only counts down on frames with no touches, so a lift right after a drag is
			// ignored.
			if ((dotyk.phase == TouchPhase.Ended) && (okres <= 0))
			{
				Vector3 wskazanyPunkt = WskazanyPunkt(pozycja);
				if (bulldozer)
				{
					UsunElement(wskazanyPunkt, true);
				}
				else
				{
					// The first tap moves the preview; a tap on the marker places the piece at the
					// previous tap's cell.
					if (wskazanyPunkt != potwierdzenie.position)
					{
						ZmianaPozycji(wskazanyPunkt);
					}
					else
					{
						NowyElement(staraPozycja, true);
					}
				}
				okres = 10;
				staraPozycja = wskazanyPunkt;
			}
		}
	}
	/// <summary>
	/// Pinching in widens the field of view: two fingers closing by 4 pixels at dpi 2 add 2
	/// degrees, clamped to 10 to 60. okres is refreshed so lifting the fingers is not a tap.
	/// </summary>
	public virtual void Multi()
	{
		okres = 5;
		Touch dotyk1 = Input.GetTouch(1);
		Touch dotyk2 = Input.GetTouch(0);
		if (!(WarunekLimit(dotyk1.position)) || !(WarunekLimit(dotyk2.position)))
		{
			return;
		}
		Vector2 stararucha1 = dotyk1.position - dotyk1.deltaPosition;
		Vector2 stararucha2 = dotyk2.position - dotyk2.deltaPosition;
		float pierwszadlugosc = (stararucha1 - stararucha2).magnitude;
		float drugadlugosc = (dotyk1.position - dotyk2.position).magnitude;
		float roznica = pierwszadlugosc - drugadlugosc;
		kameraRozmiar = Mathf.Clamp(kameraRozmiar + (roznica * 0.25f) * dpi, 10, 60);
		kamera.fieldOfView = kameraRozmiar;
		kameraF.fieldOfView = kameraRozmiar;
	}
	/// <summary>
	/// Shows panel i and hides the current one. Only moves to a higher index are pushed onto
	/// aktywnosc, so going back through Cofnij pushes nothing.
	/// </summary>
	public virtual void NoweOkno(int i)
	{
		okno[i].SetActive(true);
		if (stareOkno >= 0)
		{
			okno[stareOkno].SetActive(false);
			if (i > stareOkno)
			{
				aktywnosc.Add(stareOkno);
			}
		}
		stareOkno = i;
		// Any panel change leaves bulldozer mode.
		if (bulldozer)
		{
			Bulldozer(bulldozerObraz);
		}
		// The preview is visible only on the map panel.
		if (edytowany)
		{
			if (i == 0)
			{
				edytowany.gameObject.SetActive(true);
			}
			else
			{
				edytowany.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Returns to the most recently pushed panel; with an empty stack nothing happens.
	/// </summary>
	public virtual void Cofnij()
	{
		int ilosc = aktywnosc.Count;
		if (ilosc == 0)
		{
			return;
		}
		int index = aktywnosc[(ilosc - 1)];
		NoweOkno(index);
		aktywnosc.Remove(index);
	}
	/// <summary>
	/// Splits on semicolons and parses each field; a non-integer field makes Int32.Parse throw.
	/// </summary>
	public static int[] TablicaINT(string tekst)
	{
		string[] zmienne = tekst.Split(';');
		int[] tablica = new int[zmienne.Length];
		for (int j = 0; j < zmienne.Length; j++)
		{
			tablica[j] = Int32.Parse(zmienne[j]);
		}
		return tablica;
	}
	public virtual void Komunikat(string tekst)
	{
		komunikatTekst.text = tekst;
		NoweOkno(5);
	}
	/// <summary>
	/// Clears text containing a minus sign; under a parent named "Czas" it also clears values above
	/// 24.
	/// </summary>
	public virtual void Walidacja(InputField pole)
	{
		string tekst = pole.text;
		if (tekst.Contains("-") || (tekst.Length > 0) && (pole.transform.parent.name == "Czas") && (Int32.Parse(tekst) > 24))
		{
			pole.text = string.Empty;
		}
	}
	/// <summary>
	/// Stores the car index from the icon name and saves with id 2, which needs both start and
	/// finish.
	/// </summary>
	public virtual void WyborAuta(Transform obiekt)
	{
		auto = Int32.Parse(obiekt.name);
		Zapisywanie(2);
	}
	public virtual void Zapisywanie(int id)
	{
		// Saving with id 2 refuses a map without both a start and a finish.
		if (id == 2)
		{
			string[] wyrazy = new string []{"start", "finish"};
			for (int i = 0; i < 2; i++)
			{
				if (!(punktyStartowe[i]))
				{
					Komunikat("Map needs * point".Replace("*", wyrazy[i]));
					return;
				}
			}
		}
		// Sentinels at plus and minus 1000 are replaced by the rounded renderer bounds; an empty
		// map keeps min at 1000 and max at -999.
		Vector2 max = new Vector2(-1000, -1000);
		Vector2 min = new Vector2(1000, 1000);
		int ilosc = mapa.childCount;
		for (int i = 0; i < ilosc; i++)
		{
			Renderer[] renderery = mapa.GetChild(i).GetComponentsInChildren<Renderer>();
			// Each piece's bounds come only from its last renderer.
			Bounds granice = renderery[(renderery.Length - 1)].bounds;
			if (!(granice.min.x >= min.x))
			{
				min.x = Mathf.Round(granice.min.x);
			}
			if (!(granice.max.x <= max.x))
			{
				max.x = Mathf.Round(granice.max.x);
			}
			if (!(granice.min.z >= min.y))
			{
				min.y = Mathf.Round(granice.min.z);
			}
			if (!(granice.max.z <= max.y))
			{
				max.y = Mathf.Round(granice.max.z);
			}
		}
		// Widens max by one unit.
		max += new Vector2(1, 1);
		if (System.IO.File.Exists(sciezka))
		{
			System.IO.File.Delete(sciezka);
		}
		// A piece with the same name, position and rotation as an earlier child counts as a
		// duplicate.
		List<GameObject> duplikaty = new List<GameObject>();
		for (int i = 0; i < ilosc; i++)
		{
			Transform test = mapa.GetChild(i);
			for (int i4 = 0; i4 < i; i4++)
			{
				Transform test2 = mapa.GetChild(i4);
				if ((test2.name == test.name) && (test2.position == test.position) && (test2.rotation == test.rotation))
				{
					duplikaty.Add(test.gameObject);
					break;
				}
			}
		}
		ilosc -= duplikaty.Count;
		foreach (GameObject duplikat in duplikaty)
		{
			// Unparenting takes effect at once, while Destroy waits until frame end, so the index
			// loop below sees only the kept pieces.
			duplikat.transform.parent = null;
			Destroy(duplikat);
		}
		System.IO.StreamWriter zapis = System.IO.File.CreateText(sciezka);
		int numer;
		// ilosc+1 counts the header too, which matches the loader's loop from 1 up to this value.
		zapis.Write((ilosc + 1) + "\n");
		for (int i = 0; i < ilosc; i++)
		{
			Transform test = mapa.GetChild(i);
			// Times 10 undoes the 1/10 map scale; y gets another 40, so 0.25 is written as 100 and
			// the loader's 0.025 and 0.1 bring it back.
			Vector3 pozycja = test.position * 10;
			float obrotY = Mathf.Round(test.eulerAngles.y);
			string linia = test.name + ";" + pozycja.x + ";" + (pozycja.y * 40) + ";" + pozycja.z + ";" + obrotY;
			string obiekt2 = test.GetChild(0).name;
			// A single-digit marker child from 0 to 3 is written as a sixth field.
			if (((obiekt2.Length == 1) && int.TryParse(obiekt2, out numer)) && (numer <= 3))
			{
				linia += ";" + numer;
			}
			linia += "\n";
			zapis.Write(linia);
		}
		// Visible description fields win when filled; otherwise the hidden loaded values are kept.
		string[] opis = new string[]{informacjeUkryte[0].text, informacjeUkryte[1].text, informacjeUkryte[2].text};
		for (int i = 0; i < 3; i++)
		{
			if (informacje[i].text.Length > 0)
			{
				opis[i] = informacje[i].text;
			}
		}
		zapis.Write(opis[0] + ";" + opis[1] + ";" + opis[2] + ";" + min.x + ";" + min.y + ";" + max.x + ";" + max.y + ";" + auto + ";" + wyslana);
		if (wynikiTekst.Length > 0)
		{
			zapis.Write("\n" + wynikiTekst);
		}
		zapis.Close();
		if (id != 1)
		{
			Komunikat("Loading");
			MenuGlowne.LadowanieScena(id);
		}
		else
		{
			Cofnij();
		}
	}
	/// <summary>
	/// Rebuilds the map from the file if one exists, then restores the description, car, wyslana
	/// and results. The start and finish pieces are re-registered, so punktyStartowe matches the
	/// map.
	/// </summary>
	public virtual void Wczytywanie()
	{
		if (!(System.IO.File.Exists(sciezka)))
		{
			return;
		}
		System.IO.StreamReader czyt = System.IO.File.OpenText(sciezka);
		string[] zawartosc = czyt.ReadToEnd().Split('\n');
		czyt.Close();
		GameObject[] koniec = new GameObject[2];
		// Returns the index of the description line after the piece lines.
		int i = WczytywanieWspolne(true, zawartosc, obiekty, mapa, koniec, null);
		string[] opisLinia = zawartosc[i].Split(';');
		i++;
		for (int x = 0; x < 3; x++)
		{
			informacjeUkryte[x].text = opisLinia[x];
		}
		// Fields 3 to 6 are the bounds and are not read here.
		auto = Int32.Parse(opisLinia[7]);
		wyslana = Int32.Parse(opisLinia[8]);
		for (int x = 0; x < 2; x++)
		{
			if (koniec[x])
			{
				ElementWspolne(koniec[x], false);
			}
		}
		if (i < zawartosc.Length)
		{
			wynikiTekst = zawartosc[i];
		}
	}
	/// <summary>
	/// The first child's name marks a piece: 0 start, 1 finish, 2 both. Other names and digits from
	/// 3 up pass with no tracking.
	/// </summary>
	public virtual bool ElementWspolne(GameObject obiekt, bool usun)
	{
		int nazwaINT;
		string[] punkty = new string []{"start", "finish"};
		string nazwa = obiekt.transform.GetChild(0).name;
		if ((nazwa.Length == 1) && Int32.TryParse(nazwa, out nazwaINT))
		{
			// Removal clears the flags the marker covers and always succeeds.
			if (usun)
			{
				for (int i = 0; i < 2; i++)
				{
					if ((nazwaINT == i) || (nazwaINT == 2))
					{
						punktyStartowe[i] = false;
					}
				}
				return true;
			}
			else
			{
				// A combined piece is refused while a start or a finish already exists.
				if (nazwaINT == 2)
				{
					for (int i = 0; i < 2; i++)
					{
						if (punktyStartowe[i])
						{
							Komunikat("Can't be used with other * position".Replace("*", punkty[i]));
							return false;
						}
					}
				}
				// Each covered flag must be clear and is then set, so there is at most one start
				// and one finish.
				for (int i = 0; i < 2; i++)
				{
					if ((nazwaINT == i) || (nazwaINT == 2))
					{
						if (punktyStartowe[i])
						{
							Komunikat("It can be only one * position".Replace("*", punkty[i]));
							return false;
						}
						else
						{
							punktyStartowe[i] = true;
						}
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Instantiates each piece line under mapa and returns the index of the description line. In
	/// editor mode positions and scale shrink by 10; otherwise the caller passes kontrol to collect
	/// pieces whose sixth field is 3 or more.
	/// </summary>
	public static int WczytywanieWspolne(bool edytor, string[] zawartosc, GameObject[] obiekty, Transform mapa, GameObject[] koniec, List<Transform> kontrol)
	{
		int ilosc = Int32.Parse(zawartosc[0]);
		float tmpMnoznik = 0.1f;
		int i2 = 0;
		int i = 1;
		for (; i < ilosc; i++)
		{
			int[] zmienne = TablicaINT(zawartosc[i]);
			// Stored y is 400 times the editor height: 100 gives 2.5, which the editor's 0.1 turns
			// into 0.25.
			Vector3 tmpPozycja = new Vector3(zmienne[1], zmienne[2] * 0.025f, zmienne[3]);
			if (edytor)
			{
				tmpPozycja *= tmpMnoznik;
			}
			GameObject obiekt = Instantiate(obiekty[zmienne[0]], tmpPozycja, Quaternion.Euler(0, zmienne[4], 0));
			obiekt.transform.parent = mapa;
			obiekt.name = zmienne[0] + string.Empty;
			if (zmienne.Length == 6)
			{
				if (zmienne[5] < 3)
				{
					// The editor fills koniec in file order; other callers index koniec by the
					// marker value.
					if (edytor)
					{
						koniec[i2] = obiekt;
						i2++;
					}
					else
					{
						koniec[zmienne[5]] = obiekt;
					}
				}
				else
				{
					if (!edytor)
					{
						kontrol.Add(obiekt.transform);
					}
				}
			}
			if (!edytor)
			{
				continue;
			}
			obiekt.transform.localScale = obiekt.transform.localScale * tmpMnoznik;
		}
		// i equals the count from the header, which is the index of the description line.
		return i;
	}
}
