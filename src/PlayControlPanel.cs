using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // Commands for the unit selected in the dock
    public class PlayControlPanel : MonoBehaviour
    {
        public Button button_gather;

        // No unit selected at the start of a stage
        public void Init()
        {
            button_gather.interactable = false;
        }
    }
}
