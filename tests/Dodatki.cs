/*
 * Checks extra features through the same start options and frame stepping as the other tests:
 * which music plays in each scene, the frame-rate text, how city pieces link to their neighbours,
 * a tool that rewrites height files, and recording then replaying a drive. Wyjscie captures
 * console output so the tests can read what the sound code prints. Tests that move or write files
 * do so in their own folder, so other tests never see those changes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Music, the FPS counter, the city road network, the height tool and the promo video.
/// </summary>
public class Dodatki : Podstawy
{
	/// <summary>
	/// Runs the given step lines with the console redirected into a buffer and returns what was
	/// printed, split on newlines.
	/// </summary>
	static string[] Wyjscie(params string[] linie)
	{
		TextWriter konsola = Console.Out;
		StringWriter zapis = new StringWriter();
		Console.SetOut(zapis);
		// The finally restores the earlier writer even when a step throws, so later output still
		// reaches the real console.
		try { Wykonaj(linie); }
		finally { Console.SetOut(konsola); }
		// When the output ends with a newline, the last element of the array is an empty string.
		return zapis.ToString().Split('\n');
	}

	[Fact]
	public void MuzykaWedlugSceny()
	{
		Start("scena", "0");
		// In 400 menu frames, the only music lines expected are two starts of the menu track and
		// no game track.
		Assert.Equal(new[] { "Playing: Menu0", "Playing: Menu0" }, Wyjscie("400").Where(l => l.StartsWith("Playing")));
		// The source is kept from the menu so that the silence in the next scene can be checked on
		// the same object.
		AudioSource zrodlo = Object.FindObjectOfType<AudioSource>();
		MenuGlowne.LadowanieScena(1);
		Assert.DoesNotContain(Wyjscie("400"), l => l.StartsWith("Playing"));
		Assert.False(zrodlo.isPlaying);
		MenuGlowne.LadowanieScena(2);
		// Over 3000 frames of scene 2, expects 12 to 20 track starts, all from the game list, with
		// no track following itself.
		string[] utwory = Wyjscie("3000").Where(l => l.StartsWith("Playing")).ToArray();
		Assert.InRange(utwory.Length, 12, 20);
		// Skip(1).Zip pairs each track with the one before it: for a, b, c the pairs are (b, a)
		// and (c, b).
		Assert.All(utwory.Skip(1).Zip(utwory), p => Assert.NotEqual(p.First, p.Second));
		Assert.All(utwory, u => Assert.StartsWith("Playing: Gra", u));
	}

	[Fact]
	public void UtworGryNiePowtarzaSie()
	{
		Start("scena", "0");
		Dzwiek dzwiek = Object.FindObjectOfType<Dzwiek>();
		// Fifty direct calls record the clip after each one; the picks must rotate among exactly
		// three clips and never repeat back to back.
		AudioClip[] kolejne = Enumerable.Range(0, 50).Select(i => { dzwiek.WlaczanieUtworu(2, 0); return dzwiek.dzwiek.clip; }).ToArray();
		Assert.All(kolejne.Skip(1).Zip(kolejne), p => Assert.NotSame(p.First, p.Second));
		Assert.Equal(3, kolejne.Distinct().Count());
		// With one clip left there is no other choice, so repeated calls must keep that clip
		// instead of failing.
		dzwiek.gra = dzwiek.gra.Take(1).ToArray();
		dzwiek.WlaczanieUtworu(2, 0);
		dzwiek.WlaczanieUtworu(2, 0);
		Assert.Same(dzwiek.gra[0], dzwiek.dzwiek.clip);
	}

	[Fact]
	public void LicznikKlatek()
	{
		Start("mapa", "okrazenie.txt", "sterowanie", "2");
		// The counter text stays empty for the first 24 frames and reads 50.00 after two more.
		Wykonaj("24");
		Assert.Equal("", Tekst("Canvas/Fps"));
		Wykonaj("2");
		Assert.Equal("50.00", Tekst("Canvas/Fps"));
		// Paused frames take no time and do not count.
		Wykonaj("200", "1 Escape", "50", "1 Escape", "25");
		Assert.Equal("50.00", Tekst("Canvas/Fps"));
	}

	[Fact]
	public void SiecDrogMiasta()
	{
		// Two frames after scene 0 starts with the city layout, each piece's links are read.
		Start("scena", "0", "uklad", "miasto");
		Wykonaj("2");
		// Each entry holds a piece's name and position, then the name and position of every linked
		// neighbour; six pieces are expected in all.
		string[] polaczenia = Przyklad.Znajdz("Miasto").GetComponentsInChildren<Miejsce>().Select(m => m.name + m.transform.position + ": " + string.Join(", ", m.polaczenie.Select(p => p.name + p.position))).ToArray();
		Assert.Contains("MiastoZakret(50.00, 0.00, 20.00): MiastoSkrzyzowanie(0.00, 0.00, 20.00), MiastoRondo(50.00, 0.00, 0.00)", polaczenia);
		// A junction-type neighbour is itself the piece reached.
		Assert.Contains("MiastoRondo(20.00, 0.00, 0.00): MiastoSkrzyzowanie(0.00, 0.00, 0.00), MiastoZakret(30.00, 0.00, 0.00)", polaczenia);
		Assert.Contains("MiastoZakret(30.00, 0.00, 0.00): MiastoRondo(20.00, 0.00, 0.00), MiastoRondo(50.00, 0.00, 0.00)", polaczenia);
		Assert.Equal(6, polaczenia.Length);
		Miasto miasto = Object.FindObjectOfType<Miasto>();
		// The check is case-sensitive and only takes some piece kinds: lowercase "skrzyzowanie"
		// fails while "MiastoSkrzyzowanie" passes, and a plain road piece fails.
		Assert.Equal(new[] { true, true, true, false, false }, new[] { "MiastoSkrzyzowanie", "RondoDuze", "aZakret", "MiastoDroga", "skrzyzowanie" }.Select(miasto.Sprawdzanie));
	}

	[Fact]
	public void NarzedzieWysokosciMnozyPrzezCztery()
	{
		// Both height files must exist before Start, which opens the scene that runs the tool.
		Directory.CreateDirectory("Assets/Resources/1/2");
		File.WriteAllText("Assets/Resources/1/2/0.txt", "2\n1;2;3\n4;5;-6\nA;B\n7");
		File.WriteAllText("Assets/Resources/1/2/1.txt", "1\n0;1;10\nX\nY");
		Start("scena", "0", "uklad", "wysokosc");
		Assert.Contains("4;5;-24", Wyjscie("1"));
		// Expected rewrite: the third field of every line with at least three fields is multiplied
		// by four (3→12, -6→-24, 10→40); the first line and shorter lines such as "A;B" and "7"
		// stay unchanged.
		Assert.Equal("2\n1;2;12\n4;5;-24\nA;B\n7", File.ReadAllText("Assets/Resources/1/2/0.txt"));
		Assert.Equal("1\n0;1;40\nX\nY", File.ReadAllText("Assets/Resources/1/2/1.txt"));
	}

	[Fact]
	public void WideoNagrywaIOdtwarzaPrzejazd()
	{
		// Moves the shipped recording aside so the first run writes a fresh Zapis.txt; the
		// recording is put back later.
		File.Move("Zapis.txt", "Przejazd.txt");
		Start("mapa", "okrazenie.txt", "sterowanie", "2", "uklad", "wideo");
		Wykonaj("340");
		Assert.False(Przyklad.Znajdz("Start/Odliczanie").activeSelf);
		Wykonaj("60");
		Assert.Equal("3", Tekst("Start/Odliczanie"));
		Wykonaj("200 A");
		// Quit ends the run before the recording is read; its first line must equal the number of
		// lines after it.
		Engine.Quit();
		string[] zapis = File.ReadAllLines("Zapis.txt");
		Assert.Equal(zapis.Length - 1, int.Parse(zapis[0]));
		Assert.InRange(zapis.Length, 240, 260);
		Assert.Equal(0, Engine.errors);

		// Restores the shipped recording over the new one so the second start replays it.
		File.Move("Przejazd.txt", "Zapis.txt", true);
		Start("mapa", "okrazenie.txt", "sterowanie", "2", "uklad", "wideo");
		WideoPromocyjne wideo = Object.FindObjectOfType<WideoPromocyjne>();
		Wykonaj("365");
		// At frame 365 the camera is still attached to "Punkt"; 20 frames later it is detached,
		// with the car at (-15, 0, -80) and the camera within 0.1 of the point.
		Assert.Equal("Punkt", wideo.kamera.parent.name);
		Wykonaj("20");
		Assert.Null(wideo.kamera.parent);
		Assert.Equal(new Vector3(-15, 0, -80), Panel.fizyka.transform.position);
		Assert.Equal(Panel.fizyka.pozycjaKamery, Panel.punkt.localPosition);
		Assert.InRange(Vector3.Distance(Panel.punkt.position, wideo.kamera.position), 0, 0.1f);
		// Test accepts a segment at the car's height along z -80 and rejects the same segment
		// moved 5 in z or 5 up.
		Assert.True(wideo.Test(new Vector3(-25, 0, -80), new Vector3(-5, 0, -80)));
		Assert.False(wideo.Test(new Vector3(-25, 0, -85), new Vector3(-5, 0, -85)));
		Assert.False(wideo.Test(new Vector3(-25, 5, -80), new Vector3(-5, 5, -80)));
		Assert.Equal(0, Engine.errors);
	}
}
