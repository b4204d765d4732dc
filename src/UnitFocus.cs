using UnityEngine;

namespace EllaLor
{
    // The ring under a unit (or a tornado) in its camp's colour
    public class UnitFocus : MonoBehaviour
    {
        public Renderer focusRenderer;

        public void InitUnitFocus(Color color)
        {
            focusRenderer.material.color = color;
        }
    }
}
