using System;
using System.Collections;
using UnityEngine;

namespace EllaLor
{
    // Full-screen cover: a scene starts covered (the UI manager's Awake) and its Init opens it
    public class SceneTransition : MonoBehaviour
    {
        public float transitionTime = 0.5f;

        // Covers the screen, then calls the scene loader
        public void OpenSceneTransition(Action loadScene)
        {
            gameObject.SetActive(true);
            StartCoroutine(OpenSceneTransitionHelper(loadScene));
        }

        private IEnumerator OpenSceneTransitionHelper(Action loadScene)
        {
            yield return new WaitForSecondsRealtime(transitionTime);
            loadScene();
        }

        public void CloseSceneTransition()
        {
            gameObject.SetActive(false);
        }
    }
}
