// Stand-in for Unity's UI (UnityEngine.UI), which can't be had here: a Text and an InputField hold the text that
// they would show.
namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text;
	}

	public class InputField : MonoBehaviour {
		public string text;
	}
}
