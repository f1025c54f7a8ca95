// A plain stand-in for TextMeshPro's UI text component (TMPro), not the real one: it holds the text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        string content;

        public string text
        {
            get => content;
            set
            {
                content = value;
                UnityEngine.Engine.Log(this, "text " + value);
            }
        }
    }
}
