/*
 * Checks small rules directly on bare components made with new GameObject, without starting a
 * scene: splitting a time into minutes, seconds and hundredths and back, parsing a track line,
 * icon grid positions, and a checkpoint trigger that counts only once.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Rules that every job rests on: time text, track lines, icon grids and checkpoint detectors.
/// </summary>
public class Zasady : Podstawy
{
	[Fact]
	public void CzasZamienianyNaTekstIZPowrotem()
	{
		Panel panel = new GameObject().AddComponent<Panel>();
		// 75.5 s is 1 minute, 15 seconds and 50 hundredths; 5.07 s gives 00, 05, 07, and the
		// reverse call turns the split parts back into 75.5.
		Assert.Equal(new[] { "01", "15", "50" }, panel.PrzeliczanieNaMinuty(75.5f));
		Assert.Equal(new[] { "00", "05", "07" }, panel.PrzeliczanieNaMinuty(5.07f));
		Assert.Equal(75.5f, panel.PrzeliczanieNaDziesietne(new[] { "01", "15", "50" }), 3);
	}

	[Fact]
	public void LiniaTrasyIUkladIkon()
	{
		// Splits on ';' into integers and keeps negative values.
		Assert.Equal(new[] { 2, -10, 0, 90, 2 }, Edytor.TablicaINT("2;-10;0;90;2"));
		Edytor edytor = new GameObject().AddComponent<Edytor>();
		Assert.Equal(new[] { 3, 3 }, edytor.PozycjaIkona(7));
		Assert.Equal(new[] { 2, 1 }, edytor.PozycjaIkona(2));
		Assert.Equal(new[] { 11, 6 }, edytor.PozycjaIkona(66));
	}

	[Fact]
	public void DetektorZaliczaPunktRazPrzyWjezdzie()
	{
		Panel panel = new GameObject().AddComponent<Panel>();
		panel.punktyKontrolne = new bool[2];
		panel.czasPunktKontrolny = new GameObject("Tekst", typeof(Text)).GetComponent<Text>();
		GameObject detektor = new GameObject("Detektor", typeof(BoxCollider), typeof(Detektor));
		detektor.GetComponent<BoxCollider>().isTrigger = true;
		detektor.GetComponent<Detektor>().panel = panel;
		detektor.GetComponent<Detektor>().id = 1;
		GameObject cialo = new GameObject("Auto", typeof(Rigidbody), typeof(BoxCollider));
		cialo.transform.position = new Vector3(0, 0, -3);
		// Moves the body 0.5 per frame from z -3 to z 2 through the trigger at the origin;
		// checkpoint 1 must be marked once, with one split recorded and its text shown.
		for (int i = 0; i < 10; i++)
		{
			cialo.transform.position += Vector3.forward * 0.5f;
			Engine.Frame();
		}
		Assert.Equal(new[] { false, true }, panel.punktyKontrolne);
		Assert.Single(panel.punktKontrolnyCzas);
		Assert.True(panel.czasPunktKontrolny.enabled);
	}
}
