/*
 * Calls Panel and Fizyka members directly in a running race to pin down lap counting, the sign and
 * colour of splits, medals from target times, throttle and braking, slowdown on grass, and bumper
 * limits. Wyscig starts a race with control scheme 2, using stage 1 for wybrzeze.txt and stage 0
 * otherwise. It then waits 220 frames and returns the Panel.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that races rest on, on the example's race scene after the countdown.
/// </summary>
public class ZasadyWyscigu : Podstawy
{
	static Panel Wyscig(string mapa = "okrazenie.txt", params string[] opcje)
	{
		// Extra options are appended after the defaults, and Start fills a dictionary, so a
		// repeated key replaces its default.
		Start(new[] { "mapa", mapa, "sterowanie", "2", "etap", mapa == "wybrzeze.txt" ? "1" : "0" }.Concat(opcje).ToArray());
		Wykonaj("220");
		return Panel;
	}

	[Fact]
	public void OkrazenieLiczoneDopieroPoWszystkichPunktach()
	{
		Panel p = Wyscig();
		// The finish (-1) does nothing until every checkpoint is passed, and passing checkpoint 0
		// twice records one split.
		p.PunktKontrolny(-1);
		p.PunktKontrolny(0);
		p.PunktKontrolny(0);
		Assert.Equal("1/2", p.okrazeniaText.text);
		Assert.Single(p.punktKontrolnyCzas);
		p.PunktKontrolny(1);
		p.PunktKontrolny(-1);
		// Completing the lap advances the text to 2/2, clears the flags and adds a third split
		// time.
		Assert.Equal("2/2", p.okrazeniaText.text);
		Assert.Equal(new[] { false, false }, p.punktyKontrolne);
		Assert.Equal(3, p.punktKontrolnyCzas.Count);
		p.PunktKontrolny(0);
		p.PunktKontrolny(1);
		Assert.False(p.wygrana);
		p.PunktKontrolny(-1);
		// The win comes only when the finish is crossed after the second full set of checkpoints.
		Assert.True(p.wygrana);
	}

	[Fact]
	public void ZnakMiedzyczasuWzgledemRekordu()
	{
		Panel p = Wyscig();
		p.porownywanieWynik = true;
		// With comparison on, the split is the current time minus the record: 2.5 s ahead shows
		// "-00:02:50" in green, and 1.25 s behind shows "+00:01:25" in red.
		p.punktKontrolnyWynik = new float[] { p.czas + 2.5f, p.czas - 1.25f, 0 };
		p.PunktKontrolny(0);
		Assert.Equal("-00:02:50", p.czasPunktKontrolny.text);
		Assert.Equal((Color)new Color32(147, 246, 0, 255), p.czasPunktKontrolny.color);
		p.PunktKontrolny(1);
		Assert.Equal("+00:01:25", p.czasPunktKontrolny.text);
		Assert.Equal((Color)new Color32(190, 20, 20, 255), p.czasPunktKontrolny.color);
		Wykonaj("200");
		// After 200 frames the split text is hidden again.
		Assert.False(p.czasPunktKontrolny.enabled);
	}

	[Fact]
	public void MedalWedlugCzasowDocelowych()
	{
		Panel p = Wyscig("okrazenie.txt", "tryb", "kampania");
		p.czas = 50;
		// A time of 50 beats only the 60-second target, so medal 2 is stored with W000 = 50.
		p.Wygrana();
		Assert.Equal(MenuGlowne.kolor[2], Znajdz<Renderer>("Wyniki/GTC").material.color);
		Assert.Equal(2, PlayerPrefs.GetInt("M000"));
		Assert.Equal(50, PlayerPrefs.GetFloat("W000"));
		Assert.Equal(Color.white, Znajdz<Text>("Wyniki/Tabela/CzasGracza").color);

		// Slower than every target: no medal, nothing stored.
		p = Wyscig("okrazenie.txt", "tryb", "kampania");
		p.czas = 70;
		// A time of 70 misses every target, so there is no medal and the best of 50 is kept.
		p.Wygrana();
		Assert.Equal(Color.white, Znajdz<Renderer>("Wyniki/GTC").material.color);
		Assert.Equal(50, PlayerPrefs.GetFloat("W000"));

		// A run slower than the stored best is no record: its time is greyed.
		File.WriteAllText("okrazenie.txt", File.ReadAllText("okrazenie.txt").Replace(";1000000", ";30"));
		p = Wyscig();
		p.czas = 35;
		// With 30 as the stored best, a run of 35 is greyed.
		p.Wygrana();
		Assert.Equal(Color.grey, Znajdz<Text>("Wyniki/Tabela/CzasGracza").color);

		// With no targets in the file they are this run's time times 1, 1.1 and 1.4.
		p = Wyscig("wybrzeze.txt");
		p.czas = 100;
		p.Wygrana();
		Assert.Equal(new[] { 100f, 110f, 140f }, p.czasWyniki.Select(c => (float)System.Math.Round(c, 3)));
		// Row 2 holds 140 s, shown as 02 minutes and 20 seconds.
		Assert.Equal("02", Tekst("Wyniki/Tabela/2/0/Tekst"));
		Assert.Equal("20", Tekst("Wyniki/Tabela/2/1/Tekst"));
	}

	[Fact]
	public void GazHamulecWstecznyITrawa()
	{
		Panel p = Wyscig();
		Fizyka f = p.fizyka;
		Wykonaj("100 A");
		float naDrodze = f.speed;
		Wykonaj("5 X");
		float hamowanie = f.speed;
		Wykonaj("10 X");
		// Each braking frame lowers speed by hamulecSila.
		Assert.Equal(hamowanie - 10 * f.hamulecSila, f.speed, 4);
		Wykonaj("150 X");
		// Holding the brake long enough bottoms out at the reverse speed wsteczny.
		Assert.Equal(f.wsteczny, f.speed, 4);
		// Gas while rolling backward brakes first.
		f.Gaz();
		Assert.Equal(f.wsteczny + f.hamulecSila, f.speed, 4);

		p = Wyscig();
		// The second race moves the car to x 20, off the road, where the same 100 frames of gas
		// give less speed.
		p.fizyka.transform.position = new Vector3(20, 0, 0);
		Wykonaj("100 A");
		Assert.True(p.fizyka.speed < naDrodze - 0.02f);

		// Above the last stage a car takes its last acceleration value, scaled like the others.
		Start("mapa", "okrazenie.txt", "sterowanie", "2");
		Fizyka wzor = Przyklad.Znajdz("Ogolne").GetComponent<Ogolne>().auto[0].GetComponent<Fizyka>();
		wzor.etapyPrzyspieszenia = new float[] { 30, 70 };
		wzor.wartoscPrzyspieszenia = new float[] { 40, 25, 12 };
		Wykonaj("220");
		Panel.fizyka.speed = 0.4f;
		Wykonaj("5 A");
		// Five frames of gas from 0.4 must add less than 0.01.
		Assert.InRange(Panel.fizyka.speed, 0.4f, 0.41f);
	}

	[Fact]
	public void ZderzakiOgraniczajaPredkosc()
	{
		File.WriteAllText("terenowka.txt", File.ReadAllText("okrazenie.txt").Replace(";6;6;0;0", ";6;6;1;0"));
		Fizyka f = Wyscig("terenowka.txt").fizyka;
		// OnTriggerEnter and OnTriggerExit are called directly with null, since no collider is
		// read.
		Zderzak przod = f.GetComponentsInChildren<Zderzak>().Single(z => z.przod);
		Zderzak tyl = f.GetComponentsInChildren<Zderzak>().Single(z => !z.przod);
		przod.OnTriggerEnter(null);
		przod.OnTriggerEnter(null);
		tyl.OnTriggerEnter(null);
		przod.OnTriggerExit(null);
		// Front and rear each keep a count of contacts: front entered twice and left once, and
		// rear entered once, so top and reverse speed both stay at 0.
		Assert.Equal(0, f.predkoscMaksymalna);
		Assert.Equal(0, f.wsteczny);
		przod.OnTriggerExit(null);
		tyl.OnTriggerExit(null);
		// Once every contact has left, top speed returns to 0.5 and reverse to -0.1.
		Assert.Equal(0.5f, f.predkoscMaksymalna);
		Assert.Equal(-0.1f, f.wsteczny, 4);

		// A side bumper halves the speed once per skid.
		ZderzakBok bok = f.GetComponentInChildren<ZderzakBok>();
		f.speed = 0.4f;
		bok.OnTriggerEnter(null);
		// With no skid, a side hit leaves the speed unchanged.
		Assert.Equal(0.4f, f.speed);
		f.poslizgSila = 0.1f;
		bok.OnTriggerEnter(null);
		bok.OnTriggerEnter(null);
		// During a skid, two hits halve the speed once (0.4 → 0.2) and clear poslizgSila, so the
		// second hit has no effect.
		Assert.Equal(0.2f, f.speed);
		Assert.Equal(0, f.poslizgSila);
	}
}
