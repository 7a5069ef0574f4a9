/*
 * Plays whole races on the shipped tracks by stepping frames with held keys or touches, and checks
 * what the player sees: countdown, lap and speed texts, the results table and stored records,
 * touch steering and arrows, a blocking building, pause and camera choice, and night or day
 * lighting. A second Start inside a test begins a new race in the same folder. Files and
 * PlayerPrefs written by the first run carry over, and several tests rely on that to check what is
 * remembered.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Races from the example's start: results, control schemes, pause and camera, day and night.
/// </summary>
public class Wyscig : Podstawy
{
	/// <summary>
	/// Path prefix for results-table cells, followed by row/column/Tekst.
	/// </summary>
	const string Wyniki = "Wyniki/Tabela/";

	[Fact]
	public void OkrazeniaDoWynikowIZapisuWPliku()
	{
		Start("mapa", "okrazenie.txt", "sterowanie", "2", "tryb", "kampania");
		// Records the countdown text after each of 160 frames; Distinct keeps the order in which
		// values first appear, so 3, 2, 1 must show in that order.
		string[] odliczanie = Enumerable.Range(0, 160).Select(i => { Wykonaj("1"); return Tekst("Start/Odliczanie"); }).Distinct().ToArray();
		Assert.Equal(new[] { "3", "2", "1" }, odliczanie.Where(t => t != "").ToArray());
		Wykonaj("60");
		Skrypt("wyscig.txt", 5, 11);
		Assert.Equal("1/2", Tekst("Gra/Okrazenia"));
		Assert.True(int.Parse(Tekst("Gra/Predkosc")) > 100);
		Skrypt("wyscig.txt", 11, 18);
		Assert.True(Przyklad.Znajdz("Wyniki").activeSelf);
		// Each row joins its three cells: the targets are 40, 45 and 60 seconds, shown as
		// minutes:seconds:hundredths.
		Assert.Equal(new[] { "00:40:00", "00:45:00", "01:00:00" }, Enumerable.Range(0, 3).Select(w => string.Join(":", Enumerable.Range(0, 3).Select(k => Tekst(Wyniki + w + "/" + k + "/Tekst")))));
		Assert.Equal("00:34:88", Tekst(Wyniki + "CzasGracza"));
		Assert.Equal(MenuGlowne.kolor[0], Znajdz<Renderer>("Wyniki/GTC").material.color);
		// Beating every target stores medal 0 under M000 and the time 34.88 under W000.
		Assert.Equal(0, PlayerPrefs.GetInt("M000"));
		Assert.Equal(34.88f, PlayerPrefs.GetFloat("W000"), 2);
		Skrypt("wyscig.txt", 18);
		string[] plik = File.ReadAllLines("okrazenie.txt");
		Assert.StartsWith("40;45;60;34.88", plik[10]);
		Assert.Equal(5, plik[11].Split(';').Length);
		Assert.Equal(0, Engine.errors);

		// The record's splits are the ones to beat on the next run.
		Start("mapa", "okrazenie.txt", "sterowanie", "2");
		// On the same track the next run compares its splits to that record, so the split text
		// starts with a sign.
		Skrypt("wyscig.txt", 2, 8);
		Assert.StartsWith("+00:00:00", Tekst("Gra/PunktKontrolny"));
	}

	static Fizyka Auto => Panel.fizyka;

	[Fact]
	public void KierownicaDotykowa()
	{
		Start("mapa", "okrazenie.txt", "sterowanie", "0");
		// Holds one touch on the left and one on the right for 50 frames; a steering wheel appears
		// under Canvas and the car moves.
		Wykonaj("220", "50 dotyk=300,200 dotyk=1200,100");
		Kierownica kierownica = Object.FindObjectOfType<Kierownica>();
		Assert.Equal("Kierownica(Clone)", kierownica.name);
		Assert.Equal("Canvas", kierownica.transform.parent.name);
		Assert.True(Auto.speed > 0);
		// The first touch moves from 300,200 to 420,200, which must push steering above 0.5.
		Wykonaj("20 dotyk=300,200>420,200 dotyk=1200,100");
		Assert.True(Auto.kierunek > 0.5f);
		Wykonaj("30 dotyk=420,200 dotyk=1200,100");
		// eulerAngles stays in [0, 360), so a right turn reads between 2 and 90 degrees.
		Assert.InRange(Auto.transform.eulerAngles.y, 2, 90);
		Wykonaj("2");
		// Two frames with no touch remove the wheel and reset steering to 0.
		Assert.Null(Object.FindObjectOfType<Kierownica>());
		Assert.Equal(0, Auto.kierunek);
	}

	[Fact]
	public void StrzalkiDotykowe()
	{
		Start("mapa", "okrazenie.txt", "sterowanie", "1");
		Wykonaj("220", "100 dotyk=1200,100", "30 dotyk=1200,100 dotyk=100,100");
		Assert.Equal(-1, Auto.kierunek);
		// A left turn wraps below 0, so the heading reads above 300 degrees.
		Assert.True(Auto.transform.eulerAngles.y > 300);
		float predkosc = Auto.speed;
		// With only the touch at 1000,100 held, the brake is on and speed drops by more than 0.1.
		Wykonaj("20 dotyk=1000,100");
		Assert.True(Auto.hamulec);
		Assert.True(Auto.speed < predkosc - 0.1f);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ZderzakZatrzymujeAutoPrzedBudynkiem()
	{
		File.WriteAllText("budynek.txt", "4\n0;0;0;0;0;0\n169;0;0;40;0\n1;0;0;80;0;1\n1;12;0;-1;-1;1;9;0;0");
		Start("mapa", "budynek.txt", "etap", "1", "sterowanie", "2");
		// Holding A for 400 frames must end with the car stopped and locked at zero top speed,
		// with z between 30 and 34.
		Wykonaj("220", "400 A");
		Assert.Equal(0, Auto.speed);
		Assert.Equal(0, Auto.predkoscMaksymalna);
		Assert.InRange(Auto.transform.position.z, 30, 34);
	}

	[Fact]
	public void PauzaKameraIPodswietlenie()
	{
		Start("mapa", "okrazenie.txt", "sterowanie", "1");
		Wykonaj("220", "1 Escape");
		string czas = Tekst("Gra/Czas");
		Wykonaj("50");
		Assert.True(Panel.pauza);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Przyklad.Znajdz("Pauza").activeSelf);
		// During 50 paused frames the time scale is 0, the pause screen shows and the race clock
		// stays frozen.
		Assert.Equal(czas, Tekst("Gra/Czas"));
		Wykonaj("1 Escape", "10");
		Assert.False(Panel.pauza);
		Assert.True(Przyklad.Znajdz("Gra").activeSelf);
		Assert.NotEqual(czas, Tekst("Gra/Czas"));
		// A touch at 50,700 pauses as well as Escape does.
		Wykonaj("1 dotyk=50,700");
		Assert.True(Panel.pauza);
		// Resumes, pauses again with Escape and switches the camera with Z; the camera is then
		// attached to Panel.punkt and TypKamera is stored as 1.
		Wykonaj("1 dotyk=50,700", "1 Escape", "1 Z", "5");
		Assert.Equal(Panel.punkt, Panel.kamera.parent);
		Assert.Equal(1, PlayerPrefs.GetInt("TypKamera"));
		// Hover colours the pause label like MenuGlowne.kolor[0], and leaving it restores white.
		Wykonaj("wywolaj GameController Enter Pauza/Napis");
		Assert.Equal(MenuGlowne.kolor[0], Znajdz<Text>("Pauza/Napis").color);
		Wykonaj("wywolaj GameController Exit Pauza/Napis");
		Assert.Equal(Color.white, Znajdz<Text>("Pauza/Napis").color);

		// The next race starts with the camera last chosen.
		Start("mapa", "okrazenie.txt");
		// The new race reads the stored camera choice.
		Wykonaj("5");
		Assert.True(Panel.kameraMaska);
	}

	[Fact]
	public void NocaSwiatlaIKrotszyWidok()
	{
		Start("mapa", "wybrzeze.txt", "etap", "1", "sterowanie", "2");
		Wykonaj("5");
		// At night the car's first child is the headlight, ambient light is 0, the far clip plane
		// is cut to 60 and there is no weather object.
		Assert.Equal("SwiatloReflektor", Auto.transform.GetChild(0).name);
		Assert.Equal(0, RenderSettings.ambientIntensity);
		Assert.Equal(60, Camera.main.farClipPlane);
		Assert.Null(Object.FindObjectOfType<Pogoda>());

		// Weather 1: the hour moves on and the sun turns.
		File.WriteAllText("dzien.txt", File.ReadAllText("wybrzeze.txt").Replace("1;22;0;", "1;12;1;"));
		Start("mapa", "dzien.txt", "etap", "1", "sterowanie", "2");
		Wykonaj("5");
		Pogoda pogoda = Object.FindObjectOfType<Pogoda>();
		float pora = pogoda.poraDnia;
		Vector3 slonce = pogoda.slonce.transform.eulerAngles;
		Wykonaj("500");
		// 500 frames move poraDnia by 10 ± 0.5, turn the sun and keep its intensity at 1.
		Assert.InRange(pogoda.poraDnia, pora + 9.5f, pora + 10.5f);
		Assert.NotEqual(slonce, pogoda.slonce.transform.eulerAngles);
		Assert.Equal(1, pogoda.slonce.intensity);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void WybrzezeOdStartuDoMety()
	{
		Start("mapa", "wybrzeze.txt", "etap", "1", "sterowanie", "2");
		Wykonaj("5");
		// Lists every piece of scenery under "New Game Object" as a name followed by a position.
		string[] otoczenie = Przyklad.Znajdz("New Game Object").GetComponentsInChildren<Transform>().Select(t => t.name + t.position).ToArray();
		Assert.Contains("Plyta(Clone)(10.00, -2.50, 20.00)", otoczenie);
		Assert.Contains("Zamiennik8(Clone)(0.00, 0.00, 30.00)", otoczenie);
		Assert.DoesNotContain("136(0.00, 0.00, 30.00)", otoczenie);
		// Water is expected at z 10 but not at z 20.
		Assert.DoesNotContain("Woda(Clone)(0.00, 0.00, 20.00)", otoczenie);
		Assert.Contains("Woda(Clone)(0.00, 0.00, 10.00)", otoczenie);
		Assert.Equal(1, Panel.iloscOkrazen);
		// 215 frames of waiting and 300 with A held finish the single lap.
		Wykonaj("215", "300 A");
		Assert.True(Panel.wygrana);
		Assert.True(Przyklad.Znajdz("Wyniki").activeSelf);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void ScianaZatrzymujeWodeTylkoWSwojejKomorce()
	{
		File.WriteAllText("sciana.txt", "5\n0;0;0;0;0;0\n85;0;0;10;0\n4;0;0;20;0\n1;0;0;30;0;1\n1;12;0;-1;-1;2;6;0;0");
		Start("mapa", "sciana.txt", "etap", "1", "sterowanie", "2");
		Wykonaj("1");
		string[] otoczenie = Przyklad.Znajdz("New Game Object").GetComponentsInChildren<Transform>().Select(t => t.name + t.position).ToArray();
		// Water is missing at z 10 but kept at z 20, so the wall only affects its own cell.
		Assert.DoesNotContain("Woda(Clone)(0.00, 0.00, 10.00)", otoczenie);
		Assert.Contains("Woda(Clone)(0.00, 0.00, 20.00)", otoczenie);
	}
}
