// Stand-in for Unity's scene loader (not the engine): the example registers a builder for each
// scene number; a load takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public GameObject[] GetRootGameObjects() => Engine.obiekty.FindAll(g => !g.transform.parent).ToArray();
    }

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int aktualna = -1, nastepna = -1;

        public static void LoadScene(int id) => nastepna = id;
        public static Scene GetActiveScene() => new Scene { buildIndex = aktualna };

        internal static void Laduj()
        {
            if (nastepna < 0) return;
            aktualna = nastepna;
            nastepna = -1;
            Engine.Wyczysc();
            scenes[aktualna]();
        }
    }
}
