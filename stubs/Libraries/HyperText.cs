// Stand-in for Candlelight's HyperText UI component (a rich-text link Text); the callers only use it as a Text.
namespace Candlelight.UI {
	public class HyperText : UnityEngine.UI.Text {
	}
}
