/*
 * Builds the spell button for the unit selected in the dock and casts that spell when the button
 * is clicked. MakePlaySpellDock clears the old buttons and chooses one spell id. A dead unit that
 * is not yet revived gets revive, a spawned live unit gets the id from
 * PlayDockListItemWrapper.GetSpellId, and any other unit gets none. CastSpell takes the caster
 * from the unitId field at click time. It checks the dock wrapper's cool time, hands the spell to
 * the matching UnitManager method, and updates the wrapper only after a successful cast.
 */
using System.Collections.Generic;
using SYNONEX;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // The spell buttons of the unit selected in the dock, over that unit's dock slot
    public class PlaySpellDock : MonoBehaviour
    {
        private UnitManager _um;
        public UnitManager um
        {
            get
            {
                // Unity's == null is also true for a destroyed manager, so a destroyed one is
                // looked up again by tag.
                if (_um == null)
                {
                    // Needs an object tagged UnitManager in the scene; the result is cached in _um
                    // after the first lookup.
                    _um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return _um;
            }
        }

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

        public string unitId = string.Empty;
        public int spellDockPosition;

        public Transform container_spell;
        public Button spellButtonPrefab;

        // The unit's spell while it fights (its weapon's or tool's, the potion when it holds neither), revive once it has fallen
        public void MakePlaySpellDock(string unitId)
        {
            ClearPlaySpellDock();
            this.unitId = unitId;

            // The indexer throws for a unit with no entry; ResetPlayerUnitOp fills one entry for
            // each player unit at stage load.
            ObjectProperty unitOp = PlayerManager.Instance.playerUnitOpDictionary[unitId];
            string spellId = null;
            // A dead unit already marked isRevived gets no spell, so no button is built for it.
            if (unitOp.isDead)
            {
                if (!unitOp.isRevived)
                {
                    spellId = SpellType.spell_revive.ToString();
                }
            }
            else if (um.spawnedPlayerUnitIdList.Contains(unitId))
            {
                // A living unit that is not on the field also leaves spellId null, which means no
                // button.
                spellId = PlayDockListItemWrapper.GetSpellId(unitId);
            }

            if (spellId != null)
            {
                Button button = Instantiate(spellButtonPrefab, container_spell);
                button.name = "button_" + spellId;
                // The lambda captures only the spell id. The caster is read from unitId when the
                // button is clicked.
                button.onClick.AddListener(delegate { CastSpell(spellId); });
            }
        }

        // Casts the selected unit's spell when its cool time is over and the SP suffice
        public void CastSpell(string spellId)
        {
            string casterUnitId = unitId;
            // Throws if the dock has no wrapper for the caster.
            PlayDockListItemWrapper wrapper = uim.dockPanel.dockUnitWrapperDictionary[casterUnitId];
            bool isRevive = spellId == SpellType.spell_revive.ToString();
            // Revive ignores the cool time; every other spell waits until isCoolReady is set.
            if (!isRevive && !wrapper.isCoolReady)
            {
                return;
            }

            UnitModel unitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(casterUnitId);
            List<UnitItem> unitItems = PlayerManager.Instance.GetUnitItems(true, casterUnitId);
            // GetUnitItems pads the list with nulls to the slot count, so the index is in range,
            // but the weapon may be null.
            UnitItem weaponItem = unitItems[UnitEquipment.weaponSlotIndex];
            UnitThinker target;
            bool isCast = false;
            // Enum.Parse throws for a name that is no SpellType. A SpellType with no case here
            // leaves isCast false.
            switch ((SpellType)System.Enum.Parse(typeof(SpellType), spellId))
            {
                case SpellType.spell_heal:
                    target = um.FindHealTarget();
                    // With no heal target nothing is cast, and the cool time is not spent.
                    isCast = target != null && um.UseHealSpell(unitData, weaponItem, target);
                    break;
                case SpellType.spell_shield:
                    target = um.FindHealTarget();
                    if (target == null)
                    {
                        // Shield falls back to the caster's own component when no heal target is
                        // found.
                        target = um.GetPlayerUnitComponent(casterUnitId);
                    }
                    isCast = um.UseShieldSpell(unitData, weaponItem, target);
                    break;
                case SpellType.spell_frenzy:
                    isCast = um.UseFrenzySpell(unitData, weaponItem);
                    break;
                case SpellType.spell_crossfire:
                    isCast = um.UseCrossFireSpell(unitData, weaponItem);
                    break;
                case SpellType.spell_thornfloor:
                    isCast = um.UseThornFloorSpell(unitData, weaponItem);
                    break;
                case SpellType.spell_arrowrain:
                    isCast = um.UseArrowRainSpell(unitData, weaponItem);
                    break;
                case SpellType.spell_tornado:
                    isCast = um.UseTornadoSpell(unitData, weaponItem);
                    break;
                case SpellType.spell_bomb:
                    // Bomb is the one case that passes the tool slot instead of the weapon.
                    isCast = um.UseBombSpell(unitData, unitItems[UnitEquipment.toolSlotIndex]);
                    break;
                case SpellType.spell_potion:
                    isCast = um.UsePotionSpell(unitData);
                    break;
                case SpellType.spell_revive:
                    isCast = um.UseReviveSpell(unitData);
                    break;
            }

            // A failed cast leaves the cool time and the buttons as they were.
            if (!isCast)
            {
                return;
            }
            if (isRevive)
            {
                wrapper.SetSpellActive(true);
                wrapper.SetReviveButtonActive(false);
                // The dock is rebuilt from the unit's current state, so the revive button gives
                // way to whatever MakePlaySpellDock now picks.
                MakePlaySpellDock(casterUnitId);
            }
            else
            {
                // The cool time restarts from zero, and the next cast waits for the wrapper to
                // become cool-ready again.
                wrapper.coolTimeCurrent = 0;
                wrapper.isCoolReady = false;
            }
        }

        public void ClearPlaySpellDock()
        {
            unitId = string.Empty;
            foreach (Transform child in container_spell)
            {
                // Destroy runs at the end of the frame, so the old buttons stay in the container
                // until then.
                Destroy(child.gameObject);
            }
        }

        // The dock slot the spell dock stands over
        public void SetSpellDockPosition(int position)
        {
            // Only stores the slot index; nothing here moves the dock.
            spellDockPosition = position;
        }

        public void SetSpellDockActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
