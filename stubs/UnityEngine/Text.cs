// Stand-in for the Unity engine's UI text: holds its string and colour; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
