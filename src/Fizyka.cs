using UnityEngine;
using System.Collections;


[System.Serializable]
public class Fizyka : MonoBehaviour {
	public	float predkoscMaksymalna=1;							//wartosc maksymalnej predkosci pojazdu

	public	float przyspieszenie=0.01f,							//wartosc przyspieszenia 
				 hamulecSila;										//wartosc sily hamowania
	public	float[] etapyPrzyspieszenia;
	public	float[] wartoscPrzyspieszenia;
	public	float skretPredkosc=3,								//wartosc obrotu przednich kol 
				  skretPromien=30,								 // Maksymalny obrot przednich kol
				  skretPromienPremia=10;							//Premia do skrętu na niskich prędkościach
	public 	bool  blokowanieKol;								//true=blokowanie kół przy hamowaniu
	public 	int   poslizgPodatnosc;								//0-brak poślizgu i bocznych zderzaków, inna wartość-poślizg włączony
	public	Vector3 srodekCiezkosci,								//Vector3 - środek ciężkości  
					pozycjaKamery,								//Vector3 - pozycja kamery 
					pozycjaKameryMaska;							//Vector3 - pozycja maski kamery
	public 	int katSwiatla;
	public  float pozycjaSwiatla;
	[HideInInspector]
	public	Rigidbody fizyka;								 //Rigidbody obiektu
	[HideInInspector]
	public 	bool gaz, 										//Zmienna określająca czy gaz jest wciśnięty czy nie
				hamulec,									//Zmienna określająca czy hamulec jest wciśnięty czy nie
				staryHamulec;								 //Poprzedni stan guzika hamulca
	[HideInInspector]
	public	float kierunek;									//Akutalna wartość ( float ) skrętu koła
	[HideInInspector]
	public 	Panel panel;										//Referencja do panelu gry
	public	float speed;										//Akutalna prędkość
	[HideInInspector]
	public 	float wsteczny;										//Wartość ( float ) określająca prędkość jazdy do tyłu
	[HideInInspector]
	public 	Material swiatlaHamowania;

	float 	aktualnePrzyspieszenie,								//Aktualna wartość ( float ) wartość przyspieszenia
			dlugoscAuta,										//Wartość ( float ) określająca długość obiektu
			katKola=90,											//Wartość ( float ) określająca kąt obrotu kół 
			lokalnaWysokoscKolo,								//Wartość ( float ) określająca lokalną wysokość koła
			masa,												//Wartość ( float ) określająca marsę RigidBody
			obrot,												//Wartość ( float ) określająca obrót pojazdu
			obrotKola,											//Wartość ( float ) określająca obrot kola 
			obrotPojazd,										//Wartość ( float ) określająca obrot pojazdu
			utrataPredkosci,									//Wartość ( float ) określająca utrate prędkosci pojazdu,który nie jest gazie ani na hamulcu
			skretPromienSuma,									//Wartość ( float ) określająca akutalny kąt skrętu koła
			szerokoscKola,										//Wartość ( float ) określająca szerokość koła
			szerokoscKolaJednaCzwarta,							//Wartość ( float ) określająca szerokość koła podzieloną przez 4,co stanowi max wysokość zagłębienia w ziemie
			wspolczynnikWysokosc;								//Wartość ( float ) określająca współczynnik zwiększania siły jazdy pod górkę lub zmniejszania jak z niej się zjeżdża
	int		iloscBiegow;										//Wartość ( int ) określająca ilość biegów obiektu

	Transform 	model,												//Referencja do modelu pojazdu
				punkt;												//Referencja do punktu,za którym będzie podążała kamera
	Transform[] kolo,												//Tablica 4 trasformacji odpowiadających za koła
				zderzak=new Transform[2];							//Tablica 2 transfromacji przód/tył

	bool	poslizg;												//Wartość ( bool ) określająca czy występuje poślizg
	[HideInInspector]
	public	float	poslizgSila;									//Wartość ( float ) określająca siłę poślizgu
	int		poslizgMnoznik;											//Wartość ( int ) określająca kierunek obrotu modelu w poślizgu (1/-1)
	Vector3 poslizgKierunek;										//Wartość ( Vector3 ) określająca kierunek ruchu



	public void Poczatek () {
		//mnoznik to wartość ( float ) skalująca pojazd
		float mnoznik=1;
		predkoscMaksymalna*=mnoznik;
		przyspieszenie*=mnoznik;
		hamulecSila*=mnoznik;
		// Reverse top speed is one fifth of the scaled forward top speed, negative; for
		// predkoscMaksymalna 1 it is -0.2, the lower bound used when speed is clamped.
		wsteczny=predkoscMaksymalna*-0.2f;

		//Odwołanie do użytych komponentów
		fizyka = GetComponent<Rigidbody>();

		//Uśtawianie Rigidbody
		fizyka.centerOfMass = srodekCiezkosci;
		// Mass is read after the rigidbody is fetched; the coast loss and slope factor below both
		// scale with it.
		masa=fizyka.mass;

		//Obliczanie współczynnika utraty prekości
		utrataPredkosci=Mathf.Sqrt(Mathf.Sqrt(masa))*0.0003f;

		//Obliczanie współczynnika wysokości na zboczach
		wspolczynnikWysokosc=(masa*0.00002f)/90;

		//Dziecko zawierające elementy pojazdu
		Transform child=transform.GetChild(0);

		//Ustawianie warstwy elementów
		for(int i=0;i<child.childCount;i++) child.GetChild(i).gameObject.layer=8;
		
		//Mnożenie rozmiaru modelu o mnożnik
		child.localScale*=mnoznik;

		//Skalowanie etapów i wartości przyspieszenia
		iloscBiegow=etapyPrzyspieszenia.Length;
		// Stage thresholds are given as percent of top speed: a stage of 50 with
		// predkoscMaksymalna 1 becomes 0.5.
		for(int i=0;i<iloscBiegow;i++) etapyPrzyspieszenia[i] *=predkoscMaksymalna*0.01f;
		// wartoscPrzyspieszenia must have at least one more entry than etapyPrzyspieszenia,
		// because Przyspieszenie can pick index iloscBiegow when speed is above every stage.
		for(int i=0;i<wartoscPrzyspieszenia.Length;i++) wartoscPrzyspieszenia[i]*=przyspieszenie*0.00125f;

		//Dodawanie odpowiedniego sterowania w zależności od opcji
		int rodzaj=PlayerPrefs.GetInt("Ustawienia0");
		if(rodzaj==2)	gameObject.AddComponent<Pad>();
		if(rodzaj==0) {
			gameObject.AddComponent<Virtual>().pad = (GameObject)Resources.Load("Kierownica", typeof(GameObject));
		}
		if(rodzaj==1) gameObject.AddComponent<VirtualArrows>();
		else Destroy(panel.okno[0].transform.GetChild(1).gameObject);
		if(rodzaj>1) {
			Destroy(panel.okno[0].transform.GetChild(0).gameObject);
		}

		//Ustawiamy model - dziecko posiada elementy pojazdu: korpus i cztery koła w odpowiedniej kolejności
		Transform[] t=new Transform[child.childCount];
		for(int i=0;i<child.childCount;i++) t[i]=child.GetChild(i);//Tablica z transformacji
		// Depends on the child order: index 0 is the body, 1 to 4 are the wheels, and the last
		// child's z sets the pivot offset.
		float roznica = t[t.Length-1].localPosition.z; 
		
		//Tworzymy model przesunięty o pozycję ostatniego elementu, by pojazd dobrze skręcał
		//Tworzymy tez punkt,za którym podąża kamera
		model = new GameObject().transform;
		model.name="Model";
		model.parent=transform;
		// Model is shifted back by roznica and Dziecko forward by the same amount, so parts keep
		// their place while Model can rotate about the last element.
		model.localPosition=new Vector3(0,0,-roznica);
		
		Transform dziecko = new GameObject().transform;
		dziecko.name="Dziecko";//Nowy rodzic z transformami obiektów
		dziecko.parent=transform.Find("Model");
		dziecko.localPosition=new Vector3(0,0,roznica);
		
		t[0].parent=dziecko;//Główny korpus pojazdu
		t[0].gameObject.AddComponent<BoxCollider>();
		t[0].gameObject.layer=8;
		//Nowy punkt: za którym trzeba będzie kamerze podążać
		Transform punkt = new GameObject().transform;
		punkt.name="Punkt";punkt.parent=dziecko;punkt.localPosition=pozycjaKamery;punkt.localRotation=Quaternion.Euler(10,0,0);
		// The camera point is placed relative to Dziecko first and then reparented to the root, so
		// it keeps that world pose but no longer follows the slide rotation of Model.
		punkt.parent=transform;
		if(!panel) panel = GameObject.FindGameObjectWithTag("GameController").GetComponent<Panel>();
		panel.punkt=punkt;

		//Przyszedł czas na uśtawianie zderzaków
		//Bounds to granice korpusu,
		//extents to połowa rozmiaru granic

		Bounds maxBounds=t[0].GetComponent<Renderer>().bounds; 
		Vector3 extents = maxBounds.extents;

		//Zderzaki znajdują się z przodu i z tyłu nadwozia: nazwy,pozycje,kierunki oraz true (przód)/false (tył)
		string[] nazwa=new string[]{"Przod","Tyl"};
		// Bounds are in world space, so the z positions below assume the vehicle is not rotated
		// about y when Poczatek runs.
		float[] kolejnoscPoz=new float[]{maxBounds.max.z,maxBounds.min.z};
		int[] kolejnoscLiczb=new int[]{1,-1};
		bool[] przodZmiana=new bool[]{true,false};
		
		//Dodawanie zderzaków w pętli
		for (int i=0;i<2;i++) {
			Transform newZderzak = new GameObject().transform;//Tworzymy nowy zderzak
			newZderzak.name="Zderzak"+nazwa[i];//Nazwa
			newZderzak.parent=dziecko;//Ustawiamy jego rodzica na dziecko
			newZderzak.localPosition=new Vector3(0,extents.y,0);//Ustawiamy go w odpowiedniej wysokości
			
			//Przemieszczamy go na przód lub tył w odniesieniu do "z"
			Vector3 vec3=newZderzak.position;		 	vec3.z=kolejnoscPoz[i];			newZderzak.position=vec3;
			Vector3 wektor = new Vector3(extents.z*2,extents.x*0.8f,extents.y)*0.4f;//Wektro granic		
			
			//Wielkość bryły collider ustawiam na podstawie granic obiektu
			BoxCollider col = newZderzak.gameObject.AddComponent<BoxCollider>();
			col.size=wektor;
			// Shifts the trigger half its depth outward, forward for the front bumper and backward
			// for the rear, so it sticks out from the body.
			Vector3 wektor2=col.center;		 wektor2.z=wektor.z*kolejnoscLiczb[i]*0.5f;			 			col.center=wektor2;
			
			col.isTrigger=true;
			newZderzak.gameObject.layer = 9;
			Zderzak skryptZderzak = newZderzak.gameObject.AddComponent<Zderzak>();//Status zderzaka
			skryptZderzak.fizyka=this;skryptZderzak.przod=przodZmiana[i];//Zderzak oraz boolean na true (przód)/false (tył)
			zderzak[i]=newZderzak;//Ta nowa transformacja zderzaka
		}
		//Ustalanie ( float ) wartości odległości przodu do tyłu
		dlugoscAuta=extents.z*2;
		//Tworzenie zderzaków z boku
		//Jeżeli poslizgPodatnosc jest różna od 0 to tworzymy te zderzaki z boku
		if(poslizgPodatnosc!=0) {
			for (int i=0;i<2;i++) {
				Transform newZderzak = new GameObject().transform;
				newZderzak.parent=dziecko;
				newZderzak.localPosition=new Vector3(extents.x*kolejnoscLiczb[i],0,0);
				
				Vector3 wektor=newZderzak.position;		wektor.y=maxBounds.center.y;		newZderzak.position=wektor;
				newZderzak.localRotation=Quaternion.Euler(0,90,90);
				wektor = new Vector3(extents.z*0.8f,extents.x*8,extents.y)*0.4f;		
				BoxCollider col = newZderzak.gameObject.AddComponent<BoxCollider>();
				col.size=wektor;
				col.isTrigger=true;
				newZderzak.gameObject.layer = 9;
				ZderzakBok skryptZderzak = newZderzak.gameObject.AddComponent<ZderzakBok>();
				skryptZderzak.fizyka=this;
			}
		}
		//Przyszedł czas na zrobienie kół, Kola to transformacja trzymająca wszystkie koła,
		Transform kola = new GameObject().transform;		kola.name="Kola";		kola.parent=dziecko;		kola.localPosition=new Vector2(0,t[1].localPosition.y*mnoznik);
		
		kolo = new Transform[4];
		// All four wheel colliders take their radius from the first wheel's renderer, so the
		// wheels are assumed to be the same size.
		maxBounds=t[1].GetComponent<Renderer>().bounds;
		//Ustawianie czterech kół
		for(int i=0;i<4;i++) {
			Transform k = new GameObject().transform;
			k.name=t[i+1].name;
			k.parent=kola;
			k.localPosition = new Vector3(t[i+1].localPosition.x*mnoznik,0,t[i+1].localPosition.z*mnoznik);
			t[i+1].parent=k;//Model k
			// The wheel mesh sits at the centre of its new holder k; the holder carries position
			// and steering, the mesh carries the rolling spin.
			t[i+1].localPosition=Vector3.zero;
			
			//Dodajemy collider koła
			k.gameObject.AddComponent<SphereCollider>().radius = maxBounds.extents.y;		kolo[i]=k;//Referencja
		}
		if(katSwiatla!=0) {
			Transform swiatla = child.Find("Swiatla");
			swiatla.parent=dziecko;
			Vector3 katy=swiatla.localEulerAngles;		katy.x=-90+katSwiatla;		swiatla.localEulerAngles=katy;
			panel.GetComponent<Pogoda>().swiatla=swiatla;
		}
		// Removes the emptied source child; everything still needed has already been reparented
		// under Dziecko.
		Destroy(child.gameObject);//Koniec
		
		//Obliczanie zmiennych potrzebnych w Update, obliczamy jak bardzo pojazd może zagłębić się w kole
		szerokoscKola = kolo[3].GetComponentInChildren<Renderer>().bounds.extents.y;
		// A quarter of the wheel half-height is both the contact threshold and the clamp for how
		// far a wheel moves up or down.
		szerokoscKolaJednaCzwarta = szerokoscKola*0.25f;
		
	}
	public void FixedUpdate () {
		//mocKol to wartość ( int ) określająca ilość punktów kół,które dotykają ziemi
		int mocKol=0;float TrafionoZiemie=1;
		//Kierunek przesunięcia raycastu przód/tył
		int g=-1;
		//Pętla do obliczających, czy koła dotykają ziemi
		for(int i=0;i<4;i++) {
			//Referencja ( RaycastHit ) do miejsca uderzenia
			RaycastHit cel=new RaycastHit();
			//Wartość ( float ) określająca sumę odległości od ziemi
			float srednia=0;
			//Wartość ( int ) - mocKol - przed sprawdzeniem tego koła
			int mocKolTmp=mocKol;
			//Pętla do dwóch raycastów, które sprawdzają czy koło znajduję się na ziemi
			float[] dlugosc=new float[2];//Tablica 2 odległości kół do ziemi
			// Rays start one wheel half-height above the wheel and are cast in front of and behind
			// it; g flips each cast, so the offsets alternate forward and backward.
			Vector3 pozycja=kolo[i].position+kolo[i].up*szerokoscKola;//Pozycja jeden
			//Pętla do przejścia przód -> tył koła
			for (int x=0;x<2;x++) {
				g*=-1;if(Physics.Raycast(pozycja+kolo[i].forward*g*szerokoscKola*1.1f,-kolo[i].up,out cel,1000,panel.maskaIgnorGracz))	{
					// Subtracting 1.5 half-heights means a wheel resting on the ground gives a
					// distance near zero.
					dlugosc[x]=Vector3.Distance(cel.point,kolo[i].position)-szerokoscKola*1.5f;
						//Gdy odległość jest mniejsza od ćwiartki koła to znaczy,że samochód dotyka kołem ziemi
						if(dlugosc[x]<szerokoscKolaJednaCzwarta) {
							mocKol++;
							//Spadek prędkości, gdy jedzie się po trawie
							if(cel.transform.name=="Trawa") TrafionoZiemie-=0.001f;
						}
						srednia+=dlugosc[x];
					}
				}
				//Gdy najwyżej jeden punkt koła dotyka ziemi, bierzemy mniejszą odległość
				if(mocKol-mocKolTmp<=1) {if(dlugosc[0]<dlugosc[1]) Kolo(i,dlugosc[0]);else Kolo(i,dlugosc[1]);}
				//W przeciwnym razie średnią odległość
				else Kolo(i,srednia*0.5f);
			}

			//Aktualizacja przyspieszenia
			Przyspieszenie(mocKol);
			//Zatrzymujemy jazdę przy wygranej
			if(panel.wygrana) {
				gaz=false;
				// After a win the brake stays on only while moving forward faster than 0.001.
				hamulec=speed>0.001f;
			}
			//Światła hamowania
			if(hamulec && !staryHamulec) swiatlaHamowania.shader=Shader.Find("Unlit/Color");
			if(!hamulec && staryHamulec) swiatlaHamowania.shader=Shader.Find("Standard");
			staryHamulec=hamulec;
			//Gdy choć jedno koło dotyka ziemi
			if(mocKol>0) {
				if(gaz) Gaz();
				if(hamulec) Hamulec();
				//Wpływ nachylenia na prędkość z uwzględnieniem masy samochodu
				float roznica=ObrotSinus(new Vector2(zderzak[1].position.y - zderzak[0].position.y, dlugoscAuta));
	
				// Slopes under half a degree are ignored, so level ground gives no drift.
				if(Mathf.Abs(roznica)>0.5f) speed+=roznica*wspolczynnikWysokosc;
				//jeżeli nie pcha się do przodu i nei hamuje, to wytraca się prędkość
				if(!gaz && !hamulec) OporPowietrza(1);
			}
			else {
				//Gdy żadne koło nie dotyka ziemi, wytracamy prędkość i przesuwamy pojazd
				OporPowietrza(1);
				// In the air the car keeps its heading and only loses speed.
				fizyka.position=fizyka.position+Predkosc(speed);
			}

		//Teraz faktyczne skręcanie się pojazdem
		obrotPojazd=transform.eulerAngles.y;
		//Przy jeździe do tyłu skręt jest odwrócony
		int prawoLewo;
		if(speed<0) prawoLewo=-1;else prawoLewo=1;
		
		//Obliczamy promień skrętu zależny od prędkości
		skretPromienSuma=skretPromien+skretPromienPremia*(1-Mathf.Clamp01((speed/predkoscMaksymalna)*1.4f-0.15f) );
		
		//Obliczanie obrotu kół i pojazdu
		float kierunkiem=kierunek*skretPredkosc;
		//Jeżeli blokowanie kół && hamulec && jazda do przodu - nie wykonuj tego
		if(!(blokowanieKol && hamulec && speed>=0)) {Skret(kierunek*skretPredkosc*prawoLewo);obrotKola=Mathf.Clamp(obrotKola+kierunkiem,-skretPromienSuma,skretPromienSuma);}
		
		//Obracamy przednie koła
		for(int i=0;i<2;i++)  {Vector3 wektor=kolo[i].localEulerAngles;		 wektor.y=obrotKola;		 kolo[i].localEulerAngles=wektor;	      }

		//Gdy samochód stoi, kończymy
		if(speed==0) return;
		
		//Wygaszanie obrotu pojazdu i kół
		obrot=KorygowanieObrotu(obrot);obrotKola=KorygowanieObrotu(obrotKola);
		
		//Gdy pojazd dotyka ziemi - przesuwamy i obracamy go
		if(mocKol>0) {
			//Ograniczenie prędkości
			speed=Mathf.Clamp(speed*TrafionoZiemie,wsteczny,predkoscMaksymalna);
			//Podatność na poślizg
			if(poslizgPodatnosc!=0) Poslizg(TrafionoZiemie);
			//Update predkosci fizyki i obrotu pojazdu
			fizyka.position=fizyka.position+Predkosc(speed);
			// Turning is scaled by speed: at |speed| 0.05 or more it is obrot/40; lower speeds
			// turn less. This line never runs at speed 0 because of the earlier return.
			obrotPojazd+=obrot/(40/Mathf.Clamp01(Mathf.Abs(speed*20)));
			transform.rotation=Quaternion.Euler(transform.eulerAngles.x,obrotPojazd,transform.eulerAngles.z);
		}
		//Obroty kol
		float wartosc=Mathf.Clamp(speed*(150),-35,35);
		// Wheel spin is capped at 35 degrees per step and wrapped to 0 to 360.
		katKola=Mathf.Repeat(katKola+(wartosc),360);
		Quaternion rotacja=Quaternion.Euler(katKola,0,0);
		//Teraz obrót kół faktycznie
		for(int i=0;i<4;i++) kolo[i].GetChild(0).localRotation=rotacja;
	}
	
	public void Poslizg(float moc) {
		//Sprawdzamy czy nie ma poślizgnięcia się
		if(!poslizg) {
			//Bezwzględny obrót kół oraz kierunek poślizgu
			float rzeczywistyObrot=obrotKola;
			// Only the size of the steering angle is tested; its sign sets the slide direction.
			if(rzeczywistyObrot<0) {poslizgMnoznik=-1;rzeczywistyObrot*=poslizgMnoznik;} 
			else poslizgMnoznik=1;
			//Wartoc tlumnika
			float tlumnik=0.1f;
			//Warunek - czy obrót kół jest większy od 20 stopni i prędkość jest większa od tlumnika
			if(!(rzeczywistyObrot <=20||speed<=tlumnik)) {
				//Poślizgowa siła definiowana przez prędkość i tlumnik
				rzeczywistyObrot=speed-tlumnik*1.25f;
				//Max poślizgu
				if(rzeczywistyObrot>0.305f) rzeczywistyObrot=0.305f;
				// Slide strength is speed minus 0.125, capped at 0.305; speed 0.3 gives 0.175.
				poslizgSila=rzeczywistyObrot;
				//Kierunek poślizgu = transform.forward
				if(!poslizg) poslizgKierunek=transform.forward;
				speed-=poslizgSila;poslizg=true;
			}
		}
		//Przesuwamy pojazd w kierunku poślizgu i obracamy model
		if(poslizg) {
			//Wysokość kierunku poślizgu zgodna z pojazdem
			poslizgKierunek.y=transform.forward.y;
			// The slide pushes the car along the heading it had when the slide started, plus the
			// normal speed motion.
			fizyka.position=fizyka.position+(poslizgKierunek*poslizgSila);
			//Obracamy model o poslizgSila * mnoznik
			model.localRotation=Quaternion.Lerp(model.localRotation,Quaternion.Euler(0,poslizgSila*poslizgMnoznik*40,0),0.05f);
			//Wartość o którą zmniejsza się siła poślizgu
			float rzeczywistyObrot=0.001f/moc;
			//Gdy siła poślizgu jest mniejsza - koniec poślizgu
			if(poslizgSila<rzeczywistyObrot) {
				// Each step removes 0.001/moc from the slide force; grass makes moc below 1, so
				// the slide fades slightly faster there.
				poslizgSila=0;poslizg=false;
				StartCoroutine(PowrotPozycja());
			}
			//W przeciwnym razie zmniejszamy poslizgSila
			else poslizgSila-=rzeczywistyObrot;
		}
	}

	//Powrot do obecnej pozycji po poślizgu
	public IEnumerator PowrotPozycja() {
		//Zapamiętujemy obrót modelu
		Quaternion obrot=model.localRotation;
		
		//	Wartość ( float ) określająca postęp powrotu
		float i=0;
		//	Dopóki powrót nie jest zakończony i nie ma nowego poślizgu
		while (i<=1 && !poslizg) {
			model.localRotation=Quaternion.Lerp(obrot,Quaternion.identity,i);
			// Steps by 0.05 per physics step, about 21 steps; a new slide stops the return early.
			yield return new WaitForFixedUpdate();
			i+=0.05f;
		}
	}

	public Vector3 Predkosc(float wartosc) => transform.forward*wartosc;

	public void Gaz() {
		// Pressing gas while rolling backward faster than przyspieszenie uses brake force first.
		if(!(speed>=-przyspieszenie)) speed+=hamulecSila;
		else speed+=aktualnePrzyspieszenie;
	}

	public void Hamulec() {
		// Braking above przyspieszenie uses brake force; at low speed the current acceleration
		// drives the car into reverse.
		if(!(speed<=przyspieszenie)) speed-=hamulecSila;
		else speed-=aktualnePrzyspieszenie;
	}
	//Skret w odniesieniu do obrotu
	public void Skret(float wartosc) => obrot=Mathf.Clamp(obrot+wartosc,-skretPromienSuma,skretPromienSuma);


	//Obliczamy przesunięcie koła w stosunku do odległości od ziemi
	public void Kolo(int i,float wartosc) {
		//Przesuwamy koła lokalnie
		// A positive distance lowers the wheel toward the ground, a negative one raises it,
		// limited to one quarter width either way.
		lokalnaWysokoscKolo=Mathf.Clamp(-wartosc,-szerokoscKolaJednaCzwarta,szerokoscKolaJednaCzwarta);
		Vector3 wektor = kolo[i].localPosition;
		wektor.y = lokalnaWysokoscKolo;
		kolo[i].localPosition = wektor;
	}
	//Zmiene przyśpieszenie
	public void Przyspieszenie(int mocKol) {
		//Wybieramy etap przyspieszenia w zależności od prędkości pojazdu
		//i mnożymy jego wartość przez liczbę punktów kół na ziemi
		float predkoscRuchu=speed;
		if(predkoscRuchu<0) predkoscRuchu*=-1;
		int i=0;
		for(;i<iloscBiegow;i++) {
			// Picks the first stage whose threshold is at or above the current absolute speed.
			if(!(etapyPrzyspieszenia[i]<predkoscRuchu)) {
				break;
			}
		}
		// Acceleration grows with the number of ray points touching ground, from 0 to 8.
		aktualnePrzyspieszenie=wartoscPrzyspieszenia[i]*mocKol;
	}
	//Korygowanie obrotu
	public float KorygowanieObrotu(float obrot) {
		// Decays steering by 0.4 skretPredkosc each step; inside plus or minus 0.3 skretPredkosc
		// it snaps to zero to avoid oscillating.
		if(!(obrot <= skretPredkosc*0.3f)) obrot-=skretPredkosc*0.4f;
		 else if(!(obrot>= -skretPredkosc*0.3f)) obrot+=skretPredkosc*0.4f;
		else obrot=0;
		 return obrot;
	}
	//Kąt nachylenia w stopniach
	public float ObrotSinus(Vector2 dlugosc) =>  Mathf.Rad2Deg* Mathf.Asin(dlugosc.x/dlugosc.y);
	

	//Oporu Powietrza
	public void OporPowietrza(float mnoznik) {
		//Obliczamy utratę,gdy nie gazujemy ani hamujemy
		float utrata=utrataPredkosci*mnoznik*Mathf.Sqrt(Mathf.Abs(speed));
		// Loss grows with the square root of speed; when speed is smaller than one step's loss the
		// car stops instead of reversing.
		if(!(speed<utrata))speed-=utrata;
		else if(!(speed>-utrata)) speed+=utrata;
		//Przy bardzo małej prędkości zatrzymujemy pojazd
		else speed=0;
	}
}
