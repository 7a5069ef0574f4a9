using UnityEngine;
using System.IO;

[System.Serializable]
public class Funkcje : MonoBehaviour {
	public	string nazwa;
	
	public void Start () => SendMessage(nazwa);

	public void ZmianaWysokosc() {
		//Mnożenie wysokości punktów x4
		for (int i=1;i<2;i++) {
			for(int q=0;q<4;q++) {
				//j-->numer pliku
				int j=-1;
				while(true) {
					j++;
					//Sciezka do pliku np. Resources/1/2/0.txt
					TextAsset wczytanie = (TextAsset)Resources.Load(i+"/"+q+"/"+j,typeof(TextAsset));
					if(!wczytanie) {
						break;
					}
					string wczytanieText=wczytanie.text;
					//Dzielimy plik na linie
					string[] lista=wczytanieText.Split('\n');
					//Ilosc pkt
					int pkt=int.Parse(lista[0]);
					//Tworzenie nowego pliku .txt z wysokosciami x4
					StreamWriter zapis=new StreamWriter("Assets/Resources/"+i+"/"+q+"/"+j+".txt");
					int k=0;
					// Line 0, the count, has no third field and is copied as it is; the points
					// are lines 1 to pkt.
					for(;k<=pkt;k++) {
						//Oddzielamy wartosci x;y;z
						string[] wartosc=lista[k].Split(';');
						string zmien=string.Empty;
						//Jeden punkt x,y,z
						for(int h=0;h<wartosc.Length;h++) {
							// Only the third field is multiplied by four and must parse as an
							// integer.
							if(h!=2) zmien+=wartosc[h];
							else zmien+=int.Parse(wartosc[h])*4;
							//Enter po x,y,z
							if(h+1<wartosc.Length) zmien+=";";
							else zmien+="\n";
						}
						//Zapisujemy zmien do pliku i wypisujemy linię
						zapis.Write(zmien);
						Debug.Log(zmien);
					}
					//Dwie kolejne linie pliku bez zmian
					zapis.Write(lista[k]+"\n");
					zapis.Write(lista[k+1]);
					zapis.Close();
				}
			}
		}
	}
}
