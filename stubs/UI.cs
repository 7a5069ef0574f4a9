// Stand-in for Unity's UI (not the engine): the fields of texts, images and input fields that
// src/ uses; the example prints the active texts as the screen.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class InputField : Behaviour
    {
        string tekst = "";
        public bool readOnly;
        // The text that shows what is typed.
        public Text textComponent;
        public string text
        {
            get => tekst;
            set { tekst = value; if (textComponent) textComponent.text = value; }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}
