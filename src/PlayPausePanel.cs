/*
 * Shows or hides the pause panel and keeps PlayManager's scene state in step: pause while open,
 * root once closed.
 */
using UnityEngine;

namespace EllaLor
{
    public class PlayPausePanel : MonoBehaviour
    {
        private PlayManager _pm;
        public PlayManager pm
        {
            get
            {
                if (_pm == null)
                {
                    // PlayManager is found by tag on first use and then cached.
                    _pm = GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
                }
                return _pm;
            }
        }

        // The caller pauses the game (GameManager.PauseGame)
        public void OpenPausePanel()
        {
            gameObject.SetActive(true);
            pm.playSceneState = PlaySceneState.pause;
        }

        // The caller resumes the game (GameManager.ResumeGame)
        public void ClosePausePanel()
        {
            gameObject.SetActive(false);
            // Closing always returns to root, whatever state was set before the panel opened.
            pm.playSceneState = PlaySceneState.root;
        }
    }
}
