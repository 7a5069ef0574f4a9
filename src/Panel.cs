/*
 * Runs the in-race interface for one car: it times the race, shows speed and split times, counts
 * checkpoints and laps, moves the camera, and handles pausing and the results screen. Checkpoint
 * triggers call PunktKontrolny, which records split times and counts down iloscOkrazen; when the
 * last lap completes it calls Wygrana. Wygrana builds a 3x3 grid of editable result times, ranks
 * the race time against them and shows the results window. Scena then optionally writes those
 * results back to the map file through ZapisWynikow. Windows in okno are switched with NoweOkno,
 * which keeps exactly one tracked window visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Panel : MonoBehaviour
{
    public LayerMask maskaIgnorGracz;
    public GameObject[] okno;
    public Fizyka fizyka;
    public Transform kamera;
    public Text predkosciomierz;
    public Text czasPunktKontrolny;
    public Text aktualnyCzas;
    public Text okrazeniaText;

    [HideInInspector]
    public float czas;

    /// <summary>
    /// Three target times, or four when loaded with a stored record at index 3; Wygrana fills them
    /// when empty.
    /// </summary>
    [HideInInspector]
    public float[] czasWyniki;

    [HideInInspector]
    public int iloscOkrazen;

    [HideInInspector]
    public int iloscOkrazenPoczatek;

    [HideInInspector]
    public bool kameraMaska;

    [HideInInspector]
    public bool odliczanie;

    [HideInInspector]
    public bool pauza;

    [HideInInspector]
    public Transform punkt;

    public bool[] punktyKontrolne;

    [HideInInspector]
    public bool reklama;

    [HideInInspector]
    public bool wygrana;

    [HideInInspector]
    public bool porownywanieWynik;

    /// <summary>
    /// Race time at each checkpoint and finish crossing, in order; ZapisWynikow saves all but the
    /// last entry.
    /// </summary>
    public List<float> punktKontrolnyCzas = new List<float>();
    public float[] punktKontrolnyWynik;
    private InputField[,] inputField;
    private bool nowyRekord;
    /// <summary>
    /// Index of the window NoweOkno hides next, so the first switch hides okno[2].
    /// </summary>
    private int stareOkno = 2;
    private Vector3 staraPozycjaGracz;
    /// <summary>
    /// Position in punktKontrolnyWynik of the next split to compare; it advances once per displayed
    /// split.
    /// </summary>
    private int wynikId;

    public virtual void FixedUpdate()
    {
        if (wygrana) return;
        Kamera();
    }

    public virtual void Update()
    {
        // The clock only runs after the countdown and stops for good once the race is won.
        if (wygrana || !odliczanie) return;
        if (Input.GetKeyDown(KeyCode.Escape)) Pauza();
        if (pauza) return;
        if (Input.GetKeyDown(KeyCode.Z)) ZmianaKamera();
        czas += Time.deltaTime;
        string[] aktualny = PrzeliczanieNaMinuty(czas);
        aktualnyCzas.text = aktualny[0] + ":" + aktualny[1] + ":" + aktualny[2];
        // The raw physics speed is scaled by 370.7, rounded and shown without sign, so reversing
        // still reads positive.
        predkosciomierz.text = Mathf.Abs(Mathf.Round(fizyka.speed * 370.7f)) + string.Empty;
    }

    public virtual void Pauza()
    {
        // Unpausing restores time scale 1 and menu 0; pausing freezes time and opens menu 1, or
        // menu 2 before the countdown has ended.
        int skalaCzasu = 0;
        int menu = 0;
        if (pauza) skalaCzasu = 1;
        else if (!odliczanie) menu = 2;
        else menu = 1;
        Time.timeScale = skalaCzasu;
        NoweOkno(menu);
        pauza = !pauza;
    }

    public virtual void PauzaDotyk(Touch dotyk, Vector2 pozycja)
    {
        // Only a touch starting in the corner with y above 0.85 and x below 0.1 toggles the pause.
        if (odliczanie && dotyk.phase == TouchPhase.Began && !(pozycja.y <= 0.85f) && !(pozycja.x >= 0.1f)) Pauza();
    }

    public virtual void Wygrana()
    {
        wygrana = true;
        bool lokalnie = MenuGlowne.oknoEdytor;
        if (reklama && !lokalnie && MenuGlowne.belneBex) MenuGlowne.belneBex.SendMessage("Reklama");
        // Detaching the EventSystem from okno[1] keeps it active when that window is hidden.
        okno[1].transform.Find("EventSystem").transform.parent = null;
        int i = 3;
        inputField = new InputField[3, 3];
        bool wpisaneTime = false;
        if (czasWyniki.Length > 0) wpisaneTime = true;
        else czasWyniki = new float[3];
        Transform rodzic = okno[3].transform.GetChild(0);
        PrzygotowanieWynikow(rodzic, lokalnie);
        // For k = 0..2 with no preset times, targets are czas, 1.1·czas and 1.4·czas; for example
        // 100 s gives 100, 110 and 140.
        for (int k = 0; k < 3; k++)
        {
            Transform wynik = rodzic.GetChild(k);
            if (!wpisaneTime) czasWyniki[k] = czas * (k * k * 0.1f + 1);
            string[] podzielony = PrzeliczanieNaMinuty(czasWyniki[k]);
            for (int j = 0; j < 3; j++)
            {
                inputField[k, j] = wynik.GetChild(j).GetComponent<InputField>();
                inputField[k, j].text = podzielony[j];
            }
            // i starts at 3 and drops once per target the race time does not exceed, so it ends as
            // the number of targets beaten by less, where 0 means every target was met and 3 means
            // none.
            if (!(czas > czasWyniki[k])) i--;
        }
        string[] czasAktualny = PrzeliczanieNaMinuty(czas);
        rodzic.GetChild(3).GetComponent<Text>().text = czasAktualny[0] + ":" + czasAktualny[1] + ":" + czasAktualny[2];
        if (!lokalnie)
        {
            // The else pairs with the inner if: with stored times, a time faster than index 3 sets
            // nowyRekord, and any other time greys the displayed result.
            if (wpisaneTime) if (!(czasWyniki[3] <= czas)) nowyRekord = true;
                else rodzic.GetChild(3).GetComponent<Text>().color = Color.grey;
            Transform obiektGTC = okno[3].transform.Find("GTC");
            StartCoroutine(GTC(obiektGTC));
            obiektGTC.gameObject.SetActive(true);
            okno[3].transform.Find("Oswietlenie").gameObject.SetActive(true);
            if (i < 3)
            {
                obiektGTC.GetComponent<Renderer>().material.color = MenuGlowne.kolor[i];
                if (MenuGlowne.oknoKampania)
                {
                    string klucz = MenuGlowne.etap + string.Empty + MenuGlowne.podkategoria + MenuGlowne.mapa;
                    float rekord = PlayerPrefs.GetFloat("W" + klucz);
                    // A stored value of 0 means no campaign result yet, so the first finish is
                    // always saved; later only a faster time replaces it.
                    if (rekord == 0 || rekord > czas)
                    {
                        PlayerPrefs.SetInt("M" + klucz, i);
                        PlayerPrefs.SetFloat("W" + klucz, czas);
                    }
                }
            }
        }
        NoweOkno(3);
    }

    public virtual void PrzygotowanieWynikow(Transform rodzic, bool oknoEdytor)
    {
        Transform wiersz1 = rodzic.GetChild(0);
        Transform kolumna1 = wiersz1.GetChild(0);
        if (!oknoEdytor)
        {
            // This runs before cloning, so the two extra columns and rows copy the read-only,
            // transparent first cell.
            kolumna1.GetComponent<InputField>().readOnly = true;
            kolumna1.GetComponent<Image>().color = Color.clear;
        }
        // The first cell is cloned into columns "1" and "2", spaced 1.35 apart; the row is then
        // cloned into rows "1" and "2" below, giving a 3x3 grid.
        for (int i = 1; i <= 2; i++) NowyElementZero(kolumna1.gameObject, wiersz1, (Vector2)kolumna1.localPosition + new Vector2(i * 1.35f, 0), i.ToString()).SetSiblingIndex(i);
        for (int i = 1; i <= 2; i++) NowyElementZero(wiersz1.gameObject, rodzic, new Vector2(0, -i), i.ToString()).SetSiblingIndex(i);
        for (int i = 0; i < 3; i++)
        {
            // Each row takes colour kolor[i], matching the medal colour Wygrana uses for rank i.
            foreach (Text tekst in rodzic.GetChild(i).GetComponentsInChildren<Text>())
            {
                tekst.color = MenuGlowne.kolor[i];
            }
        }
    }

    public virtual Transform NowyElementZero(GameObject obiekt, Transform rodzic, Vector2 pozycja, string nazwa)
    {
        Transform instancja = Instantiate(obiekt).transform;
        instancja.SetParent(rodzic);
        instancja.localPosition = pozycja;
        instancja.localRotation = Quaternion.identity;
        instancja.name = nazwa;
        return instancja;
    }

    /// <summary>
    /// Spins the trophy by 0.8 degrees each physics step for as long as the component runs.
    /// </summary>
    public virtual IEnumerator GTC(Transform obiekt)
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            obiekt.Rotate(Vector3.forward * 0.8f);
        }
    }

    public virtual void EdycjaWynikow(Transform obiekt)
    {
        // The field's own name is its column and its parent's name is its row, matching the names
        // given by NowyElementZero.
        int kolumna = int.Parse(obiekt.name);
        int wiersz = int.Parse(obiekt.parent.name);
        string str = inputField[wiersz, kolumna].text;
        if (str.Length == 0) str = "00";
        // Minutes and seconds are capped at 59, while hundredths in column 2 are left as typed.
        if (kolumna != 2 && int.Parse(str) >= 60) str = "59";
        if (str.Contains("-")) str = "00";
        else if (str.Length == 1) str = "0" + str;
        inputField[wiersz, kolumna].text = str;
        czasWyniki[wiersz] = PrzeliczanieNaDziesietne(new string[] { inputField[wiersz, 0].text, inputField[wiersz, 1].text, inputField[wiersz, 2].text });
        // Targets are forced non-decreasing: any row faster than the one above is raised to it,
        // field texts included.
        for (int wynik = 1; wynik < 3; wynik++)
        {
            int poprzedniWynik = wynik - 1;
            if (!(czasWyniki[poprzedniWynik] > czasWyniki[wynik]))
            {
                continue;
            }
            czasWyniki[wynik] = czasWyniki[poprzedniWynik];
            for (int j = 0; j < 3; j++)
            {
                inputField[wynik, j].text = inputField[poprzedniWynik, j].text;
            }
        }
    }

    public virtual void ZapisWynikow()
    {
        StreamReader plik = File.OpenText(MenuGlowne.sciezka);
        string wszystko = plik.ReadToEnd();
        string[] linie = wszystko.Split('\n');
        // The first line holds a count, and that count plus one line are copied back unchanged
        // before the new times are appended.
        int iloscMap = int.Parse(linie[0]) + 1;
        plik.Close();
        StreamWriter zapis = new StreamWriter(MenuGlowne.sciezka);
        for (int i = 0; i < iloscMap; i++)
        {
            zapis.Write(linie[i] + "\n");
        }
        // Without a new record, 1000000 is written in place of the record time.
        if (!nowyRekord) czas = 1000000f;
        zapis.Write(czasWyniki[0] + ";" + czasWyniki[1] + ";" + czasWyniki[2] + ";" + czas);
        if (nowyRekord)
        {
            int ilosc = punktKontrolnyCzas.Count - 1;
            string tekst = "\n";
            // Splits are joined with semicolons, leaving out the final entry, and the trailing
            // separator is then cut off.
            for (int i = 0; i < ilosc; i++) tekst += punktKontrolnyCzas[i] + ";";
            tekst = tekst.Substring(0, tekst.Length - 1);
            zapis.Write(tekst);
        }
        zapis.Close();
    }

    public virtual void PunktKontrolny(int id)
    {
        // A negative id marks the start/finish line; a non-negative id is a checkpoint index, and
        // each checkpoint counts only once per lap.
        bool linia = id < 0;
        if (!linia)
        {
            if (punktyKontrolne[id]) return;
            punktyKontrolne[id] = true;
        }
        bool zaliczone = Zaliczone();
        // The line records a split only after every checkpoint is passed, so the first crossing at
        // the start adds nothing.
        if (!linia || (zaliczone && iloscOkrazen >= 1))
        {
            punktKontrolnyCzas.Add(czas);
            StopCoroutine("CzasPunktKontrolny");
            StartCoroutine("CzasPunktKontrolny");
        }
        if (!linia || !zaliczone) return;
        iloscOkrazen--;
        if (iloscOkrazen <= 0) Wygrana();
        else
        {
            // A fresh array clears every checkpoint for the next lap, and the counter shows laps
            // done plus one out of the total.
            punktyKontrolne = new bool[punktyKontrolne.Length];
            okrazeniaText.text = (iloscOkrazenPoczatek - iloscOkrazen + 1) + "/" + iloscOkrazenPoczatek;
        }
    }

    public virtual bool Zaliczone()
    {
        foreach (bool b in punktyKontrolne) if (!b) return false;
        return true;
    }

    public virtual IEnumerator CzasPunktKontrolny()
    {
        czasPunktKontrolny.enabled = true;
        // The split display uses a local copy of the race time, so the subtraction below does not
        // change the running clock.
        float czas = this.czas;
        string symbol;
        if (porownywanieWynik)
        {
            czas -= punktKontrolnyWynik[wynikId++];
            Color32 kolor;
            // A negative difference means ahead of the stored split; it is shown green with "-"
            // and its absolute value.
            if (czas < 0)
            {
                kolor = new Color32(147, 246, 0, 255);
                symbol = "-";
                czas = -czas;
            }
            else
            {
                kolor = new Color32(190, 20, 20, 255);
                symbol = "+";
            }
            czasPunktKontrolny.color = kolor;
        }
        else
        {
            Color pelnyKolor = czasPunktKontrolny.color;
            pelnyKolor.a = 1;
            czasPunktKontrolny.color = pelnyKolor;
            symbol = string.Empty;
        }
        string[] czasAktualny = PrzeliczanieNaMinuty(czas);
        czasPunktKontrolny.text = symbol + czasAktualny[0] + ":" + czasAktualny[1] + ":" + czasAktualny[2];
        // The split is held for 120 physics steps, then faded out over 60 more before the text is
        // hidden.
        for (int i = 0; i < 120; i++) yield return new WaitForFixedUpdate();
        for (int i = 60; i > 0; i--)
        {
            Color aktualny = czasPunktKontrolny.color;
            aktualny.a = i / 60f;
            czasPunktKontrolny.color = aktualny;
            yield return new WaitForFixedUpdate();
        }
        czasPunktKontrolny.enabled = false;
    }

    public virtual void NoweOkno(int id)
    {
        okno[id].SetActive(true);
        // Showing the new window before hiding the old one avoids a frame with no window active.
        if (stareOkno >= 0) okno[stareOkno].SetActive(false);
        stareOkno = id;
    }

    public virtual void Kamera()
    {
        if (kameraMaska) return;
        // Interpolating by a fixed fraction each physics step lets the free camera trail the
        // anchor point smoothly.
        kamera.position = Vector3.Lerp(kamera.position, punkt.position, 0.4f);
        kamera.rotation = Quaternion.Lerp(kamera.rotation, punkt.rotation, 0.2f);
    }

    public virtual void ZmianaKamera()
    {
        // The choice is saved as TypKamera: 0 for the free camera and 1 for the one attached to
        // the anchor.
        if (kameraMaska)
        {
            punkt.localPosition = fizyka.pozycjaKamery;
            kamera.parent = null;
            PlayerPrefs.SetInt("TypKamera", 0);
        }
        else
        {
            punkt.localPosition = fizyka.pozycjaKameryMaska;
            kamera.parent = punkt;
            kamera.localPosition = Vector3.zero;
            PlayerPrefs.SetInt("TypKamera", 1);
        }
        kameraMaska = !kameraMaska;
    }

    public virtual void Enter(Text tekst)
    {
        MenuGlowne.EnterGlobalny(tekst);
    }

    public virtual void Exit(Text tekst)
    {
        MenuGlowne.ExitGlobalny(tekst);
    }

    public virtual void Scena(int id)
    {
        bool lokalnie = MenuGlowne.oknoEdytor;
        if (lokalnie || nowyRekord)
        {
            // In editor mode, scene 0 is redirected to scene 1.
            if (lokalnie && id == 0) id = 1;
            // Results are saved only after a win, and only in editor mode or with a new record.
            if (wygrana) ZapisWynikow();
        }
        MenuGlowne.LadowanieScena(id);
    }

    public virtual string[] PrzeliczanieNaMinuty(float wartosc)
    {
        int[] dzielenie = new int[3];
        // Splits seconds into minutes, seconds and hundredths, each zero-padded; for example 125.5
        // gives "02", "05" and "50".
        dzielenie[1] = (int)(wartosc % 60);
        dzielenie[0] = (int)((wartosc - dzielenie[1]) / 60);
        dzielenie[2] = (int)((wartosc - dzielenie[0] * 60 - dzielenie[1]) * 100);
        string[] wynik = new string[3];
        for (int i = 0; i < 3; i++)
        {
            string dodatek;
            if (dzielenie[i] < 10) dodatek = "0";
            else dodatek = string.Empty;
            wynik[i] = dodatek + dzielenie[i];
        }
        return wynik;
    }

    public virtual float PrzeliczanieNaDziesietne(string[] znak)
    {
        // Reverses PrzeliczanieNaMinuty: "02", "05", "50" gives 120 + 5 + 0.5 = 125.5 seconds.
        return int.Parse(znak[0]) * 60f + int.Parse(znak[1]) + int.Parse(znak[2]) * 0.01f;
    }
}
