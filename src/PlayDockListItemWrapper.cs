using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // A dock card with the unit's spell button and its cool time, the revive button and the label
    public class PlayDockListItemWrapper : MonoBehaviour
    {
        public PlayDockListItem listItem;

        public Button button_spell;
        public Button button_revive;
        public GameObject label;
        public Image image_cooltime;

        public string unitId;

        [Header("Cool Time")]
        public float coolTimeMax;
        public float coolTimeCurrent;
        public bool isCoolReady;

        public void Init(string unitId, int slotIndex)
        {
            this.unitId = unitId;
            listItem.Init(unitId, slotIndex);

            SpellModel spellData = GetSpellData(unitId);
            coolTimeMax = spellData != null ? spellData.coolTime : 0f;
            coolTimeCurrent = coolTimeMax;
            isCoolReady = true;
            image_cooltime.fillAmount = 0f;

            // Not on the field yet
            SetSpellActive(false);
            SetReviveButtonActive(false);
            SetLabelActive(true);
        }

        // The unit's spell, as PlayManager's auto spell reads it: its weapon's spell option, the potion when it has no weapon and no tool
        private SpellModel GetSpellData(string unitId)
        {
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitId);
            UnitItem weaponItem = unitItems[UnitEquipment.weaponSlotIndex];
            if (weaponItem != null)
            {
                WeaponModel weaponData = (WeaponModel)RepositoryManager.Instance.GetItemData(weaponItem.itemId);
                if (weaponData.spellOption != null)
                {
                    return RepositoryManager.Instance.GetSpellData(weaponData.spellOption.optionId);
                }
            }
            else if (unitItems[UnitEquipment.toolSlotIndex] == null)
            {
                return RepositoryManager.Instance.GetSpellData(SpellType.spell_potion.ToString());
            }
            return null;
        }

        private void Update()
        {
            if (coolTimeCurrent < coolTimeMax)
            {
                coolTimeCurrent = Mathf.Min(coolTimeCurrent + Time.deltaTime, coolTimeMax);
            }
            isCoolReady = coolTimeCurrent >= coolTimeMax;
            image_cooltime.fillAmount = coolTimeMax > 0f ? 1f - coolTimeCurrent / coolTimeMax : 0f;
        }

        public void SetSpellActive(bool active)
        {
            button_spell.gameObject.SetActive(active);
        }

        public void SetReviveButtonActive(bool active)
        {
            button_revive.gameObject.SetActive(active);
        }

        public void SetLabelActive(bool active)
        {
            label.SetActive(active);
        }
    }
}
