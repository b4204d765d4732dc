// Stand-in for UnityEngine.UI (Graphic, MaskableGraphic): written from the game's calls, not Unity's code.
using UnityEngine;

namespace UnityEngine.UI
{
    // A UI element that would be drawn: its colour is kept, nothing is drawn.
    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }
}
