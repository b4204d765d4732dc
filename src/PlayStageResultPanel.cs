using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    public class PlayStageResultPanel : MonoBehaviour
    {
        // Opens the result of the stage with the exp earned per unit (unitId -> exp) and the spoils (itemId -> quantity)
        public void OpenStageResultPanel(StageResultType stageResultType, Dictionary<string, int> expDictionary, Dictionary<string, int> spoilDictionary, bool withAnimation)
        {
            throw new System.NotImplementedException("issue 9");
        }
    }
}
