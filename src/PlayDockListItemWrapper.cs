/*
 * Sets up one dock card. Init fills the inner PlayDockListItem, names and wires its select, spell
 * and revive buttons, and loads the spell's cool time from RepositoryManager. Update then advances
 * the cool time each frame and draws it as a fill that shrinks as the spell recharges. Spell and
 * revive clicks first select this card through the dock panel, then cast through the spell dock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // A dock card with the unit's spell button and its cool time, the revive button and the label
    public class PlayDockListItemWrapper : MonoBehaviour
    {
        private UIManager _uim;
        public UIManager uim
        {
            get
            {
                if (_uim == null)
                {
                    _uim = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
                }
                return _uim;
            }
        }

        public PlayDockListItem listItem;

        public Button button_select;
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

            // The card's buttons, named after its slot: select the unit, cast its spell, revive it
            button_select.name = "button_select_" + slotIndex;
            // The slot index in each name keeps the buttons of different cards apart.
            button_spell.name = "button_spell_" + slotIndex;
            button_revive.name = "button_revive_" + slotIndex;
            button_select.onClick.AddListener(delegate { uim.dockPanel.SelectDockListItem(listItem); });
            // GetSpellId runs again on each click, so the cast reflects the unit's items at that
            // moment.
            button_spell.onClick.AddListener(delegate { CastSpell(GetSpellId(unitId)); });
            button_revive.onClick.AddListener(delegate { CastSpell(SpellType.spell_revive.ToString()); });

            string spellId = GetSpellId(unitId);
            // A unit with no spell gets coolTimeMax 0, which Update treats as always ready with an
            // empty fill.
            coolTimeMax = spellId != null ? RepositoryManager.Instance.GetSpellData(spellId).coolTime : 0f;
            // Current equal to max means the spell is ready from the start.
            coolTimeCurrent = coolTimeMax;
            isCoolReady = true;
            image_cooltime.fillAmount = 0f;

            // Not on the field yet
            SetSpellActive(false);
            SetReviveButtonActive(false);
            SetLabelActive(true);
        }

        // The unit's spell: its weapon's spell option (as PlayManager's auto spell reads it), else its tool's, the potion when it has neither
        public static string GetSpellId(string unitId)
        {
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, unitId);
            // The weapon slot is checked first, then the tool. The first occupied slot decides, so
            // the tool is read only when no weapon is equipped. An equipped item without a
            // spellOption gives null, not the potion.
            foreach (UnitItem unitItem in new UnitItem[] { unitItems[UnitEquipment.weaponSlotIndex], unitItems[UnitEquipment.toolSlotIndex] })
            {
                if (unitItem != null)
                {
                    EquipmentModel equipmentData = (EquipmentModel)RepositoryManager.Instance.GetItemData(unitItem.itemId);
                    return equipmentData.spellOption != null ? equipmentData.spellOption.optionId : null;
                }
            }
            // Reached only when both slots are empty.
            return SpellType.spell_potion.ToString();
        }

        private void CastSpell(string spellId)
        {
            // Selecting first makes this card's unit the dock's current unit before the spell dock
            // casts.
            uim.dockPanel.SelectDockListItem(listItem);
            uim.playSpellDock.CastSpell(spellId);
        }

        private void Update()
        {
            if (coolTimeCurrent < coolTimeMax)
            {
                // Clamped so current never passes max.
                coolTimeCurrent = Mathf.Min(coolTimeCurrent + Time.deltaTime, coolTimeMax);
            }
            isCoolReady = coolTimeCurrent >= coolTimeMax;
            // The fill is the share still to recharge: max 10 and current 4 give 1 - 0.4 = 0.6.
            image_cooltime.fillAmount = coolTimeMax > 0f ? 1f - coolTimeCurrent / coolTimeMax : 0f;
        }

        // A unit whose items give no spell has no spell button
        public void SetSpellActive(bool active)
        {
            // active is ignored when the unit has no spell.
            button_spell.gameObject.SetActive(active && GetSpellId(unitId) != null);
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
