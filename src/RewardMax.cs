/*
 * Holds the gem, coin and exp amounts for one campaign stage, filled by the constructor, and
 * renders the three amounts as text.
 */
using UnityEngine;

namespace EllaLor
{
    /// <summary>
    /// Serializable lets Unity save and show these public fields.
    /// </summary>
    [System.Serializable]
    public class RewardMax // 리워드 최대치
    {
        public string campaignId;
        public int stageId;
        public int gem;
        public int coin;
        public int exp;

        public RewardMax(
            string campaignId,
            int stageId,
            int gem,
            int coin,
            int exp)
        {
            this.campaignId = campaignId;
            this.stageId = stageId;
            this.gem = gem;
            this.coin = coin;
            this.exp = exp;
        }

        public override string ToString() 
        { 
            // Output is three lines, e.g. gem 5, coin 100, exp 20 gives "gem : 5\ncoin : 100\nexp
            // : 20"; campaignId and stageId are left out.
            string result = string.Empty;
            result += "gem : " + gem.ToString() + "\n";
            result += "coin : " + coin.ToString() + "\n";
            result += "exp : " + exp.ToString();
            return result;
        }
    }
}
