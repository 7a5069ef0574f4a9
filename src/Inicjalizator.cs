/*
 * Builds a playable race from a saved track file and then runs a three-second countdown before
 * handing control to the car. Start reads the file, turns the start, finish and checkpoint objects
 * into trigger detectors, and uses SendMessage to call Tor or Wybrzeze, which fill the area around
 * the track with filler pieces. It then spawns and wires up the car, weather and camera through
 * the shared Panel. Tor, Wybrzeze and the detectors all parent new objects under rodzic, so Start
 * must create rodzic before any of them run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Inicjalizator : MonoBehaviour
{
private int etap;
public GameObject[] platformy;
public Ogolne ogolne;
public Text odliczanie;
private Panel panel; 
[HideInInspector]
public bool przepust;
private Transform rodzic;
private int iloscObiektow;
/// <summary>
/// Radius of the sphere tests in Dostepnosc and DostepnoscDane; Wybrzeze halves it, and the halved
/// value lasts for all later calls.
/// </summary>
private float zasiegSprawdzania = 4.4f;

public virtual IEnumerator Start ()
{
	MenuGlowne.CameraRatio();
    etap = MenuGlowne.etap;
	string sciezka = MenuGlowne.sciezka;
	panel = GetComponent<Panel>();
	Pogoda pogoda = GetComponent<Pogoda>();
	
	GameObject[] obiekty = ogolne.zasoby.Obiekty(etap);
	int[] warunek = ogolne.zasoby.Warunek(etap);
	
	System.IO.StreamReader plik = System.IO.File.OpenText(sciezka);
	string[] zawartosc = plik.ReadToEnd().Split('\n');
	plik.Close();
	
	GameObject[] koniec = new GameObject[3];
	List<Transform> lista = new List<Transform>();
	rodzic = new GameObject().transform;
	// The returned index is the header line: tablica[0] is the lap count, [1] and [2] go to the
	// weather, [3] to [6] are the track bounds and [7] picks the car.
	int linijka = Edytor.WczytywanieWspolne(false,zawartosc,obiekty,rodzic,koniec,lista);
	
	int[] tablica = Edytor.TablicaINT(zawartosc[linijka]);
	iloscObiektow = linijka;
	
	int ilosc = zawartosc.Length;
	// The best-times line and the checkpoint-times line are optional; each line is read only if
	// the one before it exists.
	if(++linijka < ilosc)
	{
	string[] czlon = zawartosc[linijka].Split(';');
	panel.czasWyniki = new float[4];
	for(int x = 0;  x < 4; x++) 
    panel.czasWyniki[x] = float.Parse (czlon[x]);
	if(!MenuGlowne.oknoEdytor)
	if(++linijka < ilosc)
	{
	panel.porownywanieWynik = true;
	czlon = zawartosc[linijka].Split(';');
	int liczba = czlon.Length;
    // The array has one slot more than the values parsed, and that last slot stays 0.
    panel.punktKontrolnyWynik = new float[liczba+1];
    for(int x = 0; x < liczba; x++) 
    panel.punktKontrolnyWynik[x] = float.Parse (czlon[x]);
	}
	}
	
	Transform poczatek;
	Renderer okrazeniaRenderer=null;
	
	// With a separate start piece the race is point-to-point: koniec[1] becomes the finish (id
	// -1), the lap count is fixed at 1 and the lap text is removed.
	if(koniec[0])
	{
	DodanieFunkcji(koniec[1].transform,-1,false);
	poczatek=koniec[0].transform;
	Destroy(koniec[0].transform.GetChild(0).gameObject);
	panel.iloscOkrazen = 1;
	Destroy(panel.okrazeniaText.gameObject);
	}
	else
	{
	// Otherwise koniec[2] is both start and finish, with the shifted detector, and the lap count
	// comes from the file.
	DodanieFunkcji(koniec[2].transform,-1,true);
	poczatek=koniec[2].transform;
	panel.iloscOkrazen = tablica[0];
	okrazeniaRenderer = koniec[2].GetComponentsInChildren<Renderer>()[1];
	panel.reklama = true;
	panel.okrazeniaText.text = "1/" + panel.iloscOkrazen;
	}
	
	panel.iloscOkrazenPoczatek = panel.iloscOkrazen;
	int i = 0;
	foreach(Transform element in lista)
	{
	DodanieFunkcji(element, i, false);
	i++;
	}
	// Checkpoint ids run 0..n-1 in list order, so this array has one flag per detector.
	panel.punktyKontrolne = new bool[i];
	
	int rozmiar = 5;
	// The bounds are widened by 5 cells on each side, e.g. min x 2 and max x 8 become -3 and 13.
	int[] zasieg = {tablica[3]-rozmiar,tablica[4]-rozmiar,tablica[5]+rozmiar,tablica[6]+rozmiar};
	string[] etapy = {"Tor","Wybrzeze"};
	// etap 0 calls Tor and etap 1 calls Wybrzeze.
	SendMessage(etapy[etap],zasieg);
	
	Transform auto = Instantiate(ogolne.auto[tablica[7]]).transform;
	// Moves the car back by half its renderer depth along its forward axis.
	auto.position = auto.position-auto.forward*auto.GetComponentInChildren<Renderer>().bounds.extents.z;
	Fizyka fizyka =  auto.GetComponent<Fizyka>();
	panel.fizyka = fizyka;
	fizyka.panel = panel;
	pogoda.panel = panel;
	pogoda.gracz = fizyka.transform;
	fizyka.swiatlaHamowania = pogoda.ShaderSwiatla("SwiatlaB");
	pogoda.Poczatek(tablica[1],tablica[2]);
	// With weather mode 0 the weather is applied once and its component is removed.
	if(tablica[2] == 0)
	{
	pogoda.Update();
	Destroy(pogoda);
	}
	else
	pogoda.enabled = true;
	fizyka.Poczatek();
	
	auto.rotation = poczatek.rotation;
	auto.position = poczatek.GetChild(0).position-new Vector3(0,1.5f,0);
	Material[] materialy=null;
	Material[] oryginaly=null;
	Material material=null;
	int jeden=0;
	int dwa=0;
	Material oryginal=null;
	// On a loop track the start gate's second renderer shows a red light until the countdown ends
	// and a green one for 2 seconds after it.
	if(okrazeniaRenderer)
	{
	materialy = okrazeniaRenderer.materials;
	oryginaly = new Material[materialy.Length];
	System.Array.Copy(materialy, oryginaly, materialy.Length);
	material = new Material(Shader.Find("Unlit/Color"));
	jeden = SzukanieMaterial("SwiatlaCzerwone",materialy);
	dwa = SzukanieMaterial("SwiatlaZielone",materialy);
	material.color=Color.red;
	oryginal=materialy[jeden];
	materialy[jeden]=material;
	okrazeniaRenderer.materials = materialy;
	}
	
	panel.kamera.position = panel.punkt.position;
	panel.kamera.rotation = panel.punkt.rotation;
	if(PlayerPrefs.GetInt("TypKamera") == 1)
	panel.ZmianaKamera();
	
	// A running promo video lets the countdown start through przepust.
	while(GetComponent<WideoPromocyjne>() && !przepust)
	yield return new WaitForEndOfFrame();
	
	// Each digit grows from font size 0 to 750 over one second, with t capped at 1 so the loop
	// ends, then pauses for 0.1 s.
	for(i = 3; i > 0; i--)
	{
	odliczanie.text = i.ToString();
	float t = 0;
	while(t != 1)
	{
	t+=Time.deltaTime;
	if(t >= 1) 
	t = 1;
	else
	yield return new WaitForEndOfFrame();
	odliczanie.fontSize = (int)(750*t);
	}
	yield return new WaitForSeconds(0.1f);
	}
	
	Destroy(odliczanie.gameObject);
	panel.NoweOkno(0);
	fizyka.enabled = true;
	if(okrazeniaRenderer)
	{
	material.color=Color.green;
	materialy[jeden]=oryginal;
	materialy[dwa]=material;
	okrazeniaRenderer.materials = materialy;
	}
	else
	Destroy(this);
	
	panel.odliczanie = true;
	yield return new WaitForSeconds(2);
	okrazeniaRenderer.materials=oryginaly;
	Destroy(this);
}

/// <summary>
/// Returns the index of the first material whose name contains nazwa, or materialy.Length if none
/// matches.
/// </summary>
public virtual int SzukanieMaterial(string nazwa,Material[] materialy)
{
int i = 0;
foreach(Material szukany in materialy)
{
if(szukany.name.Contains(nazwa))
return i;
i++;
}
return i;
}

public virtual bool Dostepnosc(Vector3 pozycja)
{
// A point counts as free when no collider lies within zasiegSprawdzania of it.
return !Physics.CheckSphere(pozycja, zasiegSprawdzania);
}

public virtual Collider[] DostepnoscDane(Vector3 pozycja)
{
return Physics.OverlapSphere(pozycja, zasiegSprawdzania);
}

public virtual void DodanieFunkcji(Transform obiekt,int id,bool zmiany)
{
// Replaces the object's first child with a trigger box at the child's local position, so crossing
// it reports id to the panel; -1 marks the finish.
Transform detektor = new GameObject().transform;
Transform laczenie = obiekt.GetChild(0);
detektor.name = "Detektor";
detektor.parent = obiekt;
Vector3 pozycja = laczenie.localPosition;

if(zmiany && etap == 0)
pozycja.z+=5;

int liczba = 10;
// Pieces whose marker sits at positive local x get a box twice as wide, 20 instead of 10.
if(pozycja.x > 0)
liczba*=2;

detektor.localPosition = pozycja;
detektor.rotation = obiekt.rotation;
BoxCollider collideru = detektor.gameObject.AddComponent<BoxCollider>();
collideru.size = new Vector3(liczba,3,0.5f);
collideru.isTrigger = true;
Detektor dscript = detektor.gameObject.AddComponent<Detektor>();
dscript.id = id;
dscript.panel = panel;
detektor.gameObject.layer = 10;
Destroy(laczenie.gameObject);
}

public virtual void Tor(int[] zasieg)
{
GameObject obiekt = platformy[0];

int[] granice = {zasieg[2]-zasieg[0], zasieg[3]-zasieg[1]};
int indeks=0;
for(int g = 0; g < 2; g++)
{
int warunek=0;
// Float and integer division differ until the span is a multiple of 20. The loop widens it, first
// at the max edge, then at the min edge, and so on: 43 becomes 44 at max, then 45 at min, up to
// 60.
while(granice[g]*1f/20 != granice[g]/20)
{
granice[g]++;
if(warunek%2 == 0)
zasieg[2+g]++;
else
zasieg[g]--;
warunek++;
}
}

granice = new int[] {granice[0]/20, granice[1]/20};

for(int x = zasieg[0]; x < zasieg[2]; x++)
	for(int z = zasieg[1]; z < zasieg[3]; z++)
	{
	// Grid cells are 10 world units apart, and a filler tile is placed only where the test sphere
	// touches nothing.
	Vector3 pozycja = new Vector3(x,0,z)*10;
	if(Dostepnosc(pozycja))
	Instantiate(obiekt, pozycja, Quaternion.identity).transform.parent = rodzic;
	}
	

int[] rotacje = {90,180,0,270};
Vector3[] kierunki = {Vector3.forward, Vector3.right, -Vector3.right, -Vector3.forward};
// The loop visits all four corners of the enlarged bounds. Each corner gets a ramp, then a row of
// pieces in kierunki[indeks], each 200 units long, which is 20 cells.
zasieg[0]-=3;
zasieg[1]-=3;
zasieg[2]+=2;
zasieg[3]+=2;
for(int r = 0; r < 2; r++)
	for(int k = 0; k < 2; k++)
	{
	Vector3 pozycja = new Vector3(zasieg[r*2],0,zasieg[1+k*2])*10;
	Transform rampy = Instantiate(platformy[1], pozycja, Quaternion.Euler(0,rotacje[(int) Mathf.Repeat(indeks-1,4)],0)).transform;
	rampy.parent = rodzic;
	pozycja+=kierunki[indeks]*100*1.25f; 
	// Rows along z use the z span and rows along x use the x span, each counted in 20-cell units.
	int dlugosc = granice[(k+r+1)%2];
		for(int d = 0; d < dlugosc; d++)
		{
		Instantiate(platformy[2], pozycja, Quaternion.Euler(0,rotacje[indeks],0)).transform.parent = rodzic;
		pozycja+=kierunki[indeks]*200;
		}
	indeks++;
	}
}

public virtual void Wybrzeze(int[] zasieg)
{
GameObject plyta = platformy[5];
int liczba = rodzic.childCount;
List<Vector3> plytyLista = new List<Vector3>();
int numer = 0;
// Every child of rodzic must have an integer name, or int.Parse throws.
for(int p = 0; p < liczba; p++)
{
Transform plyty = rodzic.GetChild(p);
numer = int.Parse(plyty.name);
if(numer >= 160 && numer <= 166)
{
// The piece is hidden during the probe so that its own collider does not count as blocked.
plyty.gameObject.SetActive(false);
Vector3 pozycjaPlyty = plyty.position;
int ilosc = 0;
// Steps down 2.5 units at a time to -2.5 and counts the free levels. The support goes at the last
// level tested and is stretched on z by that count.
for(float wysokosc = pozycjaPlyty.y-2.5f; wysokosc >= -2.5f; wysokosc-=2.5f)
{
pozycjaPlyty.y = wysokosc;
if(!Dostepnosc(pozycjaPlyty))
break;
ilosc++;
}
if(ilosc > 0)
{
Transform podpora = Instantiate(plyta, pozycjaPlyty, Quaternion.Euler(-90,0,0)).transform;
podpora.parent = rodzic;
podpora.localScale = new Vector3(podpora.localScale.x,podpora.localScale.y,podpora.localScale.z*ilosc);
plytyLista.Add(new Vector3(pozycjaPlyty.x,0,pozycjaPlyty.z));
}
plyty.gameObject.SetActive(true);
}
}

// Halving the radius lets neighbouring cells be tested without overlapping.
zasiegSprawdzania/=2;
int indeks = 0;
for(int x = zasieg[0]; x < zasieg[2]; x++)
	for(float z = zasieg[1]; z < zasieg[3]; z+=1)
	{
	Vector3 pozycja = new Vector3(x,0,z)*10;
	if(WybrzezeSprawdzanie(pozycja,plytyLista))
	continue;
		Collider[] zawartosci = DostepnoscDane(pozycja);
		if(zawartosci.Length > 0)
		{
		// A block from a wall piece holds for its own cell only.
		int dlugosc = 4;
		foreach(Collider szukaj in zawartosci)
		{
		Transform szukajS = szukaj.transform.parent;
			if(int.TryParse(szukajS.name,out indeks))
			{
				if(indeks == 82 || (indeks >= 83 && indeks <= 91))
				{
				dlugosc = 0;
				break;
				}
				if(indeks >= 133 && indeks <= 143 && indeks != 135)
				{
				// The numbers map onto platformy indices, skipping 135: 133 gives 6, 136 gives 8
				// and 143 gives 15.
				dlugosc = indeks - 127;
				if(indeks > 135)
				dlugosc--;
				Instantiate(platformy[dlugosc], szukajS.position, szukajS.rotation).transform.parent = rodzic;
				Destroy(szukajS.gameObject);
				}
			}
		}
			
	// A cell is filled with platformy[4] only if something overlapped it and nothing in the 82–91
	// range was found.
	if(dlugosc == 0)
	continue;
	dlugosc = 4;
	Instantiate(platformy[dlugosc], pozycja, Quaternion.Euler(-90,0,0)).transform.parent = rodzic;
	}
	}
	
Instantiate(platformy[3], Vector3.zero, Quaternion.Euler(-90,0,0)).transform.parent = rodzic;
}

public virtual bool WybrzezeSprawdzanie(Vector3 pozycja, List<Vector3> lista)
{
// The method returns as soon as it removes a match, so the enumerator is never advanced after the
// list changes, and duplicate positions are used up one per call.
foreach(Vector3 element in lista)
if(element == pozycja)
{
lista.Remove(element);
return true;
}
return false;
}
}
