/*
 * Drives the editor scene as a user would, mostly by replaying slices of the recorded inputs in
 * edytor.txt and dotyk-edytor.txt. After each slice it checks the number of pieces under Mapa, the
 * preview colour, messages and the saved track text. Skrypt bounds are a half-open range of script
 * lines, so each check depends on every slice that ran before it. The other tests call editor
 * members directly to pin down the rules: one start and one finish, a fourteen-step undo, field
 * validation, rotation and height limits, and saving without duplicates.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The track editor from the example's start: mouse and touch editing, saving, test drives and
/// target times, and the rules they rest on.
/// </summary>
public class EdytorTras : Podstawy
{
	/// <summary>
	/// The exact text that the mouse script saves; later tests write it as a ready track so they
	/// don't have to build one.
	/// </summary>
	const string Trasa = "4\n0;0;0;0;0;0\n1;0;0;40;0;1\n3;0;0;20;90;3\n1;12;0;-0;-0;1;5;0;0";

	/// <summary>
	/// Looked up on each use, because every Start builds a new editor.
	/// </summary>
	static Edytor Edytor => Object.FindObjectOfType<Edytor>();
	/// <summary>
	/// Number of pieces placed on the map, counted as the children of Mapa.
	/// </summary>
	static int Elementy => Przyklad.Znajdz("Mapa").transform.childCount;
	static Color KolorPodgladu => Przyklad.Znajdz("0(Clone)").GetComponentInChildren<Renderer>().material.color;

	[Fact]
	public void MyszaUkladaTraseDoPliku()
	{
		Start("mapa", "nowa.txt", "tryb", "edytor", "sterowanie", "2");
		Skrypt("edytor.txt", 0, 7);
		Assert.Equal(new Color(0, 1, 0, 0.6f), KolorPodgladu);
		Skrypt("edytor.txt", 7, 8);
		Wykonaj("1");
		// One more script line and one frame turn the preview to red 1.4 with alpha 0.6.
		Assert.Equal(new Color(1.4f, 0, 0, 0.6f), KolorPodgladu);
		Skrypt("edytor.txt", 8, 17);
		// A second start piece is refused with a shown message, and the piece count stays at 2.
		Assert.Equal("Can't be used with other start position", Tekst("Komunikat/Tresc"));
		Assert.True(Przyklad.Znajdz("Komunikat").activeSelf);
		Assert.Equal(2, Elementy);
		Skrypt("edytor.txt", 17, 22);
		Assert.Equal(3, Elementy);
		Skrypt("edytor.txt", 22, 25);
		Assert.Equal(2, Elementy);
		Skrypt("edytor.txt", 25, 28);
		Assert.Equal(3, Elementy);
		Assert.Equal("Can't change height in this world", Tekst("Komunikat/Tresc"));
		Skrypt("edytor.txt", 28, 31);
		Assert.Equal(new[] { "60°", "15°" }, new[] { Tekst("Pasek/KameraX"), Tekst("Pasek/KameraY") });
		Skrypt("edytor.txt", 31, 37);
		Assert.Equal(new[] { "45°", "0°" }, new[] { Tekst("Pasek/KameraX"), Tekst("Pasek/KameraY") });
		Assert.Equal(Trasa, File.ReadAllText("nowa.txt"));
		// The scroll wheel zooms, the pad's left stick pans.
		Vector3 kamera = Camera.main.transform.position;
		Wykonaj("1 kolko=2", "5 LewyX=1 LewyY=-1");
		Assert.Equal(50, Camera.main.fieldOfView);
		// One wheel frame sets the field of view to 50; five frames with the stick at (1, -1) move
		// the camera (5, 0, -5), one unit per frame on each axis.
		Assert.Equal(kamera + new Vector3(5, 0, -5), Camera.main.transform.position);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void DotykUkladaPrzesuwaIPrzybliza()
	{
		// Start reads options in pairs and indexes the value after each key, so "dotyk" still
		// needs a value, given here as an empty string.
		Start("mapa", "nowa.txt", "tryb", "edytor", "dotyk", "");
		Skrypt("dotyk-edytor.txt");
		// The touch script must leave a two-piece track, the camera at (-3, 10, -10) and a field
		// of view of 45.
		Assert.Equal("2\n0;20;0;0;0;0\n3;12;0;2;-0;3;1;0;0", File.ReadAllText("nowa.txt"));
		Assert.Equal(new Vector3(-3, 10, -10), Camera.main.transform.position);
		Assert.Equal(45, Camera.main.fieldOfView);
	}

	[Fact]
	public void CzasyDocelowePoJezdzieTestowej()
	{
		File.WriteAllText("nowa.txt", Trasa);
		Start("mapa", "nowa.txt", "tryb", "edytor", "sterowanie", "2");
		// Picks car 1, waits 220 frames, then holds A for 300 frames, which must be enough to win
		// the test drive.
		Wykonaj("1", "wywolaj Edytor WyborAuta Auta/1", "220", "300 A");
		Assert.Equal("Terenowka(Clone)", Panel.fizyka.name);
		Assert.True(Panel.wygrana);
		// After a test drive the target-time cells are left editable so times can be typed in.
		Assert.True(Znajdz<InputField>("Wyniki/Tabela/0/0").readOnly == false);
		Skrypt("edytor.txt", 42, 44);
		Assert.Equal("59", Znajdz<InputField>("Wyniki/Tabela/0/1").text);
		Skrypt("edytor.txt", 44, 46);
		Assert.Equal(Enumerable.Repeat(Panel.czasWyniki[0], 3), Panel.czasWyniki.Take(3));
		Assert.Equal("59", Znajdz<InputField>("Wyniki/Tabela/2/1").text);
		Skrypt("edytor.txt", 47);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.EndsWith("\n59.59;59.59;59.59;1000000", File.ReadAllText("nowa.txt"));
		// One more frame lets the reopened map show its three pieces.
		Wykonaj("1");
		Assert.Equal(3, Elementy);
		Assert.Equal(0, Engine.errors);
	}

	[Fact]
	public void EdycjaWynikowMinusDajeZera()
	{
		File.WriteAllText("nowa.txt", Trasa);
		Start("mapa", "nowa.txt", "tryb", "edytor", "sterowanie", "2");
		// Types -1 into row 2, column 0 and 5 into row 0, column 2, and calls the edit handler
		// after each entry.
		Wykonaj("1", "wywolaj Edytor WyborAuta Auta/0", "220", "300 A", "pisz Wyniki/Tabela/2/0 -1", "wywolaj GameController EdycjaWynikow Wyniki/Tabela/2/0", "pisz Wyniki/Tabela/0/2 5", "wywolaj GameController EdycjaWynikow Wyniki/Tabela/0/2");
		// An emptied field gives zeros too.
		Wykonaj("pisz Wyniki/Tabela/0/0", "wywolaj GameController EdycjaWynikow Wyniki/Tabela/0/0");
		// A negative or empty entry becomes "00" and a single digit is padded to "05"; row 0's
		// time then reads 4.05 to three decimals.
		Assert.Equal("00", Znajdz<InputField>("Wyniki/Tabela/0/0").text);
		Assert.Equal("00", Znajdz<InputField>("Wyniki/Tabela/2/0").text);
		Assert.Equal("05", Znajdz<InputField>("Wyniki/Tabela/0/2").text);
		Assert.Equal(4.05f, Panel.czasWyniki[0], 3);
	}

	[Fact]
	public void JedenStartIJednaMeta()
	{
		Start("mapa", "nowa.txt", "tryb", "edytor");
		Wykonaj("1");
		Edytor e = Edytor;
		// A second argument of true releases a piece's slot: after the start is released,
		// obiekty[2] is accepted where it was refused before.
		Assert.True(e.ElementWspolne(e.obiekty[0], false));
		Assert.False(e.ElementWspolne(e.obiekty[0], false));
		Assert.Equal("It can be only one start position", e.komunikatTekst.text);
		Assert.False(e.ElementWspolne(e.obiekty[2], false));
		Assert.Equal("Can't be used with other start position", e.komunikatTekst.text);
		Assert.True(e.ElementWspolne(e.obiekty[0], true));
		Assert.True(e.ElementWspolne(e.obiekty[2], false));
		// While obiekty[2] is placed, obiekty[1] is refused as a second finish; obiekty[3] is
		// still accepted.
		Assert.False(e.ElementWspolne(e.obiekty[1], false));
		Assert.Equal("It can be only one finish position", e.komunikatTekst.text);
		Assert.True(e.ElementWspolne(e.obiekty[3], false));
		Assert.True(e.ElementWspolne(e.obiekty[2], true));
		// With the start released, choosing a car shows "Map needs start point" and writes no
		// file.
		e.WyborAuta(Przyklad.Znajdz("Auta/0").transform);
		Assert.Equal("Map needs start point", e.komunikatTekst.text);
		Assert.False(File.Exists("nowa.txt"));
	}

	[Fact]
	public void CofanieDoCzternastuKrokow()
	{
		Start("mapa", "nowa.txt", "tryb", "edytor");
		Wykonaj("1", "wywolaj Edytor WybranyObiekt Kategoria3/4");
		for (int i = 0; i < 16; i++) Edytor.NowyElement(new Vector3(i, 0, 5), true);
		Wykonaj("1");
		// Sixteen undos after sixteen placements leave 2 pieces, so only the last 14 steps can be
		// undone; the undo button then turns grey.
		for (int i = 0; i < 16; i++) Edytor.Przywracanie();
		Wykonaj("1");
		Assert.Equal(2, Elementy);
		Assert.Equal(Color.grey, Edytor.przywracanieObraz.color);
	}

	[Fact]
	public void WalidacjaObrotIWysokosc()
	{
		Start("mapa", "nowa.txt", "tryb", "edytor", "etap", "1");
		Wykonaj("1");
		string[] wpisy = { "Okrazenia/Pole -2", "Czas/Pole 25", "Czas/Pole 24", "Okrazenia/Pole 30" };
		// Each entry is typed and validated: laps of -2 and a time of 25 are cleared, while a time
		// of 24 and laps of 30 are kept.
		string[] po = wpisy.Select(w => { Wykonaj("pisz Opis/" + w, "wywolaj Edytor Walidacja Opis/" + w.Split(' ')[0]); return Znajdz<InputField>("Opis/" + w.Split(' ')[0]).text; }).ToArray();
		Assert.Equal(new[] { "", "", "24", "30" }, po);
		Edytor e = Edytor;
		// Rotation wraps around: -90 shows 270°, and adding 90 gives 0°.
		e.Obrot(-90);
		Assert.Equal("270°", e.obrotTekst.text);
		e.Obrot(90);
		Assert.Equal("0°", e.obrotTekst.text);
		float y = Camera.main.transform.position.y;
		e.Wysokosc(1);
		e.Wysokosc(1);
		Assert.Equal("2", e.wysokoscTekst.text);
		// Two steps up show "2" and raise the camera by 0.5, which is 0.25 per step.
		Assert.Equal(y + 0.5f, Camera.main.transform.position.y, 4);
		e.Wysokosc(-1);
		e.Wysokosc(-1);
		e.Wysokosc(-1);
		Assert.Equal("Can't go any deeper", e.komunikatTekst.text);
		// Three steps down from 2 stop at 0 with a message instead of going negative.
		Assert.Equal("0", e.wysokoscTekst.text);
		// A piece placed a quarter step up is undone.
		e.Wysokosc(1);
		Wykonaj("wywolaj Edytor WybranyObiekt Kategoria1/4");
		// At level 1 the piece goes at y 0.25, one step up; undo must remove it.
		e.NowyElement(new Vector3(0, 0.25f, 0), true);
		Wykonaj("1");
		Assert.Equal(1, Elementy);
		e.Przywracanie();
		Wykonaj("1");
		Assert.Equal(0, Elementy);
	}

	[Fact]
	public void ZapisBezDuplikatowZGranicami()
	{
		Start("mapa", "nowa.txt", "tryb", "edytor");
		Wykonaj("1", "wywolaj Edytor WybranyObiekt Kategoria3/5");
		// The same position placed twice is saved once, and each coordinate is saved times ten:
		// (2, -1) becomes 20;…;-10 and (-3, 4) becomes -30;…;40.
		Edytor.NowyElement(new Vector3(2, 0, -1), false);
		Edytor.NowyElement(new Vector3(2, 0, -1), false);
		Edytor.NowyElement(new Vector3(-3, 0, 4), false);
		Edytor.Zapisywanie(1);
		Wykonaj("1");
		Assert.Equal("3\n5;20;0;-10;0\n5;-30;0;40;0\n3;12;0;-4;-2;3;5;0;0", File.ReadAllText("nowa.txt"));
		Assert.Equal(2, Elementy);
	}
}
