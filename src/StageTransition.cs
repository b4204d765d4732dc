using System;
using System.Collections;
using UnityEngine;

namespace EllaLor
{
    // Covers the battlefield while PlayManager loads another stage
    public class StageTransition : MonoBehaviour
    {
        public float transitionTime = 0.5f;

        // Covers, then calls loadStage(campaignId, stageId, stageLoadType); the loader closes the cover when done
        public void OpenStageTransition(Action<string, int, StageLoadType> loadStage, string campaignId, int stageId, StageLoadType stageLoadType)
        {
            gameObject.SetActive(true);
            StartCoroutine(OpenStageTransitionHelper(loadStage, campaignId, stageId, stageLoadType));
        }

        private IEnumerator OpenStageTransitionHelper(Action<string, int, StageLoadType> loadStage, string campaignId, int stageId, StageLoadType stageLoadType)
        {
            yield return new WaitForSecondsRealtime(transitionTime);
            loadStage(campaignId, stageId, stageLoadType);
        }

        public void CloseStageTransition()
        {
            gameObject.SetActive(false);
        }
    }
}
