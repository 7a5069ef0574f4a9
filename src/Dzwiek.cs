/*
 * Plays a music clip picked by category and starts a coroutine that replays music once the clip's
 * length has passed, using the current scene value as category.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class Dzwiek : MonoBehaviour
{
    public AudioClip[] gra;
    public AudioClip[] menu;
    public AudioSource dzwiek;
    /// <summary>
    /// Index of the last clip played; -1 means none yet.
    /// </summary>
    int utworId = -1;

    public virtual void WlaczanieUtworu(int id, int numer) {
        ZatrzymanieUtworu();
        int rodzaj = id;
        AudioClip utwor = null;
        if (rodzaj == 0) {
            utwor = menu[numer];
            utworId = numer;
        } else if (rodzaj == 1) {
            // Category 1 leaves the music stopped.
            return;
        } else if (rodzaj == 2) {
            int losowy;
            // Redraws until the pick differs from the last clip unless only one exists, e.g. with
            // three clips and last index 1, only 0 or 2 ends the loop.
            while (true) {
                losowy = UnityEngine.Random.Range(0, gra.Length);
                if ((utworId != losowy) || gra.Length <= 1) {
                    break;
                }
            }

            utworId = losowy;
            utwor = gra[utworId];
        }

        dzwiek.clip = utwor;
        dzwiek.Play();
        // Cancelling first keeps one pending replay when a clip is switched early.
        StopCoroutine("PonowneWlaczenie");
        StartCoroutine("PonowneWlaczenie", utwor.length);
    }

    public virtual void ZatrzymanieUtworu() => dzwiek.Stop();

    public virtual IEnumerator PonowneWlaczenie(float czas) {
        yield return new WaitForSeconds(czas);
        WlaczanieUtworu(MenuGlowne.scena, utworId);
    }
}
