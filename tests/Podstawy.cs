using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in its own working folder holding copies of the example's tracks, scripts and
/// data, as a player's game folder would.
/// </summary>
public abstract class Podstawy : IDisposable
{
	protected readonly string folder = Directory.CreateTempSubdirectory("gra").FullName;

	protected Podstawy()
	{
		foreach (string plik in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "dane")))
			File.Copy(plik, Path.Combine(folder, Path.GetFileName(plik)));
		Directory.SetCurrentDirectory(folder);
		Engine.Reset();
	}

	public void Dispose() => Directory.SetCurrentDirectory(AppContext.BaseDirectory);

	// Starts the example as its command line would, with --klucz wartosc pairs.
	protected static void Start(params string[] opcje)
	{
		Dictionary<string, string> o = new Dictionary<string, string>();
		for (int i = 0; i < opcje.Length; i += 2) o[opcje[i]] = opcje[i + 1];
		Przyklad.Start(o);
	}

	protected static void Wykonaj(params string[] linie)
	{
		foreach (string linia in linie) Przyklad.Wykonaj(linia);
	}

	protected static void Skrypt(string plik, int odLinii = 0, int doLinii = int.MaxValue)
	{
		string[] linie = File.ReadAllLines(plik);
		for (int i = odLinii; i < Math.Min(doLinii, linie.Length); i++) Przyklad.Wykonaj(linie[i]);
	}

	protected static T Znajdz<T>(string sciezka) where T : Component => Przyklad.Znajdz(sciezka).GetComponent<T>();
	protected static string Tekst(string sciezka) => Znajdz<UnityEngine.UI.Text>(sciezka).text;
	protected static Panel Panel => GameObject.FindGameObjectWithTag("GameController").GetComponent<Panel>();
}
