using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // One deck unit's card in the play dock: name, level, life, exp earned, status and a message
    public class PlayDockListItem : MonoBehaviour
    {
        public string unitId;
        public int slotIndex;
        public UnitStatus unitStatus;
        public bool isUp;

        public TextMeshProUGUI text_name;
        public TextMeshProUGUI text_level;
        public Slider slider_life;
        public TextMeshProUGUI text_exp;
        public TextMeshProUGUI text_message;
        public GameObject selected;

        public void Init(string unitId, int slotIndex)
        {
            this.unitId = unitId;
            this.slotIndex = slotIndex;

            UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitId);
            text_name.text = unitData.name;
            text_level.text = RepositoryManager.Instance.GetPlayerUnitMeta(unitId).level.ToString();

            // The stage starts with full life (PlayerManager.ResetPlayerUnitOp)
            int life = PlayerManager.Instance.playerUnitOpDictionary[unitId].life;
            slider_life.maxValue = life;
            UpdateLife(life);

            UpdateExp(0);
            UpdateStatus(UnitStatus.ready);
            SetUp(true);
            SetMessage(string.Empty);
            SetSelected(false);
        }

        public void UpdateLife(int life)
        {
            slider_life.value = life;
        }

        // exp earned by the unit in this stage
        public void UpdateExp(int exp)
        {
            text_exp.text = exp.ToString();
        }

        public void UpdateStatus(UnitStatus unitStatus)
        {
            this.unitStatus = unitStatus;
        }

        // Up: the card stands ready to be sent to the field
        public void SetUp(bool isUp)
        {
            this.isUp = isUp;
        }

        public void SetMessage(string message)
        {
            text_message.text = message;
        }

        public void SetSelected(bool isSelected)
        {
            selected.SetActive(isSelected);
        }
    }
}
