using UnityEngine;

namespace EllaLor
{
    // An overlay above the UI: the currency bar over a panel, or the blocking "processing" cover during server calls.
    public class OverUIPanel : MonoBehaviour
    {
        public void Reset()
        {
            gameObject.SetActive(false);
        }

        public void ShowOverUIPanel(bool withAnimation)
        {
            gameObject.SetActive(true);
        }

        public void HideOverUIPanel(bool withAnimation)
        {
            gameObject.SetActive(false);
        }
    }
}
