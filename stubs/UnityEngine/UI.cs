// Stand-in for the game engine's UI (UnityEngine.EventSystems, UnityEngine.UI, TMPro), not the
// engine: each element has a screen rect that the host lays out; nothing is drawn.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        // Host side: where the element lies on the screen.
        public Rect screenRect;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => Object.FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);

        public bool IsPointerOverGameObject() => Object.FindObjectsOfType<UIBehaviour>().Any(u => u.screenRect.Contains(Input.mousePosition));
    }
}

namespace UnityEngine.UI
{
    public class Toggle : UIBehaviour
    {
        public bool isOn;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UIBehaviour
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}

// Named only in a `using` by src/.
namespace UnityEngine.Rendering
{
    class Placeholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    class Placeholder
    {
    }
}
