/*
 * Static fields carry the menu's choices (scene, stage, map path, window flags, shadows, density
 * scale, the kept music object) into the scenes loaded later. LadowanieScena records the scene
 * number, asks the first Dzwiek found to switch music for that scene, then loads it. EnterGlobalny
 * and ExitGlobalny recolour a hovered text gold and back to white.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu's choices, kept in static fields for the scenes it loads.
/// </summary>
[System.Serializable]
public class MenuGlowne : MonoBehaviour
{
	public static int scena;
	public static bool cienie;
	public static int etap;
	public static int mapa;
	public static int podkategoria;
	public static string sciezka;
	public static bool oknoEdytor;
	public static bool oknoKampania;
	public static bool edytor;
	public static float dpi;
	public static GameObject belneBex;
	// Medal colours: gold, silver, bronze.
	public static Color[] kolor = {new Color(1, 0.84f, 0), new Color(0.75f, 0.75f, 0.75f), new Color(0.8f, 0.5f, 0.2f)};

	public static void CameraRatio()
	{
		Camera.main.aspect = (float)Screen.width / Screen.height;
	}

	public static void EnterGlobalny(Text tekst)
	{
		tekst.color = kolor[0];
	}

	public static void ExitGlobalny(Text tekst)
	{
		tekst.color = Color.white;
	}

	public static void LadowanieScena(int id)
	{
		scena = id;
		Dzwiek dzwiek = FindObjectOfType<Dzwiek>();
		if(dzwiek)
		dzwiek.WlaczanieUtworu(id, 0);
		SceneManager.LoadScene(id);
	}
}
