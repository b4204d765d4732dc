/*
 * One row of the unit list. Init stores the panel and unit, draws the row through UpdateListItem,
 * wires the row, use, cancel and unuse buttons, then sets the portrait and grade colour.
 * UpdateListItem reads the current deck's formation, the rebirth level, the equipped items and the
 * upgrade tables to fill in the name, level, SP, life, weapon icon and exp bar, then calls
 * SetActiveState. SetActiveState shows the use or unuse button depending on whether the selected
 * unit already sits in the current deck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Doozy.Engine.UI;
namespace EllaLor{
    public class UnitListItem : MonoBehaviour{
        //------------------------------
        private UnitInfoPanel unitInfoPanel;
        public UnitModel unitData;
        public UnitSlotType unitSlotType;
        public Button button;

        public Image image;
        public Image image_weapon;
        public Image image_unittype;
        public Text text_name;
        public Image image_namebg;

        public TextMeshProUGUI text_level;
        public Image image_upgradable;
        
        public Image image_cardbg;
        public GameObject wrapper_rebirthpattern;
        public Image image_rebirthpattern;
        public LanguageComponent lc_level;

        public TextMeshProUGUI text_life;
        public TextMeshProUGUI text_sp;

        public Color color_default;
        public Color color_active;
        public Image image_buttonbg;

        public Color color_trainee;
        public Color color_normal;
        public Color color_master;
        public Color color_legend;

        public Image image_active;
        public Image image_portrait;

        public Slider slider_exp;
        public Image image_sliderfill;
        public Slider slider_life;
        public TextMeshProUGUI text_exp;
        public LanguageComponent lc_exp;

        public Button button_use;
        public Button button_info;
        public Button button_unuse;
        public Button button_cancel;

        public Color color_sliderfillnormal;
        public Color color_sliderfillfull;

        //------------------------------
        public TextMeshProUGUI text_creationtime;
        /// <summary>
        /// Init has to run before UpdateListItem or SetActiveState, because both read unitData, and
        /// UpdateListItem also reads unitInfoPanel.
        /// </summary>
        public void Init(UnitInfoPanel unitInfoPanel, UnitModel unitData, UnitSlotType unitSlotType){
            // The creation date is formatted month/day/year and shown only in dev mode when dev
            // labels are not hidden.
            text_creationtime.text = unitData.creationDateTime.ToString("MM/dd/yyyy");
            text_creationtime.gameObject.SetActive(SyncManager.Instance.isDevMode && !SyncManager.Instance.isHideDevLabel);
            this.unitInfoPanel = unitInfoPanel;
            this.unitData = unitData;

            this.unitSlotType = unitSlotType;
            // This call comes after the fields are stored, because UpdateListItem compares against
            // unitInfoPanel.unitId.
            UpdateListItem();

            //- Callback functions.
            button.onClick.AddListener(() => {
                // Clicking the row ends any pending unit-change wait before selecting, so
                // selecting a unit always leaves that state.
                if(unitInfoPanel.isWaitUnitChange){
                    unitInfoPanel.WaitUnitChangeState(false);
                }
                unitInfoPanel.SelectUnitListItem(this.unitData, true);
            });
            
            // Use switches the panel from waiting for a slot purchase to waiting for a unit
            // change, and swaps the use button for cancel. During the tutorial it also calls
            // SetUnit2.
            button_use.onClick.AddListener(() => {
                unitInfoPanel.WaitSlotBuyState(false);
                unitInfoPanel.WaitUnitChangeState(true);
                button_use.gameObject.SetActive(false);
                button_cancel.gameObject.SetActive(true);
                if(unitInfoPanel.lm.tm.isTutorialRunning){
                    unitInfoPanel.lm.tm.SetUnit2();
                }
            });
            // Cancel undoes the use click: it ends the wait and restores the use button.
            button_cancel.onClick.AddListener(() => {
                unitInfoPanel.WaitUnitChangeState(false);
                button_use.gameObject.SetActive(true);
                button_cancel.gameObject.SetActive(false);
            });
            button_unuse.onClick.AddListener(() => {
                Debug.Log("UnitListItem.button_unuse.onClick()");
                // The unuse button is shown only when a formation exists for this unit in the
                // current deck, which SetActiveState checks, so the lookup is expected to succeed
                // here.
                Formation formation = RepositoryManager.Instance.GetFormation(GameManager.Instance.GetDeckIndex(), unitData.unitId);
                // Local state is cleared first: the slot's unitId is emptied and the unit is
                // removed from the deck's entry in deckDictionaryFromUnitId. The list, dock, lobby
                // dock and lobby units are rebuilt after that.
                formation.unitId = string.Empty;
                RepositoryManager.Instance.deckDictionaryFromUnitId[GameManager.Instance.GetDeckIndex()].Remove(unitData.unitId);
                button_unuse.gameObject.SetActive(false);
                unitInfoPanel.UpdateUnitList();
                unitInfoPanel.MakeUnitDock();
                unitInfoPanel.lum.lobbyDockPanel.Init();
                unitInfoPanel.lm.MakeLobbyUnit();
                // The server is told last. It uses formation.slotIndex, which is still valid after
                // unitId was cleared.
                SyncManager.Instance.ResetFormation(PlayerManager.Instance.playerData.PlayerId, GameManager.Instance.GetDeckIndex(), formation.slotIndex);
            });            
            // The portrait depends on both the unit and the player's style for it.
            UnitStyle unitStyle = RepositoryManager.Instance.GetPlayerUnitStyle(unitData.unitId);
            Sprite icon = SpriteManager.Instance.GetPortrait(unitData, unitStyle);
            image_portrait.sprite = icon;

            // The grade picks the background colour; a grade other than these four leaves the
            // current colour in place.
            if(unitData.unitGrade == UnitGrade.trainee){
                image_buttonbg.color = color_trainee;
            }else if(unitData.unitGrade == UnitGrade.normal){
                image_buttonbg.color = color_normal;
            }else if(unitData.unitGrade == UnitGrade.master){
                image_buttonbg.color = color_master;
            }else if(unitData.unitGrade == UnitGrade.legend){
                image_buttonbg.color = color_legend;
            }
        }
        public void UpdateListItem(){
            // Cancel is hidden on every refresh; SetActiveState below decides whether use or unuse
            // appears.
            button_cancel.gameObject.SetActive(false);
            Formation formation = RepositoryManager.Instance.GetFormation(GameManager.Instance.GetDeckIndex(), unitData.unitId);
            // The name background is highlighted when the unit has a formation in the current
            // deck.
            if(formation != null){
                image_namebg.color = color_active;
            }else{
                image_namebg.color = color_default;
            }
            text_name.text = unitData.name.ToString();
            //-------------------
            text_level.text = LanguageManager.Instance.GetTranslate("ui_level") + " " + unitData.unitMeta.level.ToString();
            lc_level.UpdateFontSize();
            lc_level.UpdateFontType();

            // The card colour key is built from the rebirth count, for example rebirth 2 gives
            // "rebirthlevel_2". The pattern overlay appears only when rebirth is above 0.
            image_cardbg.color = RepositoryManager.Instance.GetColor("rebirthlevel_" + unitData.unitMeta.rebirth, 1);
            if(unitData.unitMeta.rebirth > 0){
                wrapper_rebirthpattern.SetActive(true);
                image_rebirthpattern.sprite = SpriteManager.Instance.GetSprite("rebirthicon_" + unitData.unitMeta.rebirth);
            }else{
                wrapper_rebirthpattern.SetActive(false);
            }

            //- Get item data.
            List<UnitItem> baseItems = PlayerManager.Instance.GetUnitItems(true, unitData.unitId);
            UnitUpgrade unitUpgrade = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitData.unitMeta.level);

            text_sp.text = unitUpgrade.sp.ToString();
            // The starting life is cast to int, which drops any fraction, so 57.9 shows as 57.
            int life = (int)Stats.GetStartingLife(unitData, unitUpgrade, baseItems, false);
            text_life.text = life.ToString();

            // An equipped weapon takes precedence over a tool. With both slots empty the key
            // becomes "itemmask_fist"; otherwise the enum name of the weapon or tool type is
            // appended.
            string weaponTypeString = "fist";
            if(baseItems[UnitEquipment.weaponSlotIndex] != null){
                WeaponModel weaponModel = (WeaponModel)RepositoryManager.Instance.GetItemData(baseItems[UnitEquipment.weaponSlotIndex].itemId);
                weaponTypeString = weaponModel.weaponType.ToString();
            }else if(baseItems[UnitEquipment.toolSlotIndex] != null){
                ToolModel toolModel = (ToolModel)RepositoryManager.Instance.GetItemData(baseItems[UnitEquipment.toolSlotIndex].itemId);
                weaponTypeString = toolModel.toolType.ToString();
            }
            image_weapon.sprite = SpriteManager.Instance.GetSprite("itemmask_" + weaponTypeString);
            image_unittype.sprite = SpriteManager.Instance.GetSprite("unittype_" + unitData.unitType.ToString());

            // The row is active when it holds the unit the panel currently has selected.
            SetActiveState(unitInfoPanel.unitId == unitData.unitId);

            // Exp
            UnitMeta unitMeta = (UnitMeta)RepositoryManager.Instance.GetPlayerUnitMeta(unitData.unitId).Clone();
            image_upgradable.gameObject.SetActive(false);
            if(unitMeta.level < RepositoryManager.unitUpgradeMaxLevel){
                UnitUpgrade unitUpgradePrev = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level);
                UnitUpgrade unitUpgradeNext = RepositoryManager.Instance.GetUnitUpgrade(unitData.unitType, unitMeta.level + 1);

                // The bar is measured against the next level's requirement. For example, exp 120
                // against a requirement of 100 shows "120/100", fills the slider, shows the
                // upgradable badge and uses the full colour.
                text_exp.text = unitMeta.exp + "/" + unitUpgradeNext.exp.ToString();
                slider_exp.maxValue = unitUpgradeNext.exp;
                slider_exp.value = unitMeta.exp;

                if(unitMeta.exp >= unitUpgradeNext.exp){
                    image_upgradable.gameObject.SetActive(true);
                    image_sliderfill.color = color_sliderfillfull;
                }else{
                    image_sliderfill.color = color_sliderfillnormal;
                }
                // The numeric exp text always uses the English font type and size, whatever the
                // current language.
                lc_exp.UpdateFontType(LanguageType.english);
                lc_exp.UpdateFontSize(LanguageType.english);
            }else{
                text_exp.text = LanguageManager.Instance.GetTranslate("ui_maxlevel");
                lc_exp.UpdateFontSize();
                lc_exp.UpdateFontType();

                // At max level the slider is set to 1 of 1, so it reads as full next to the
                // translated max-level text.
                slider_exp.maxValue = 1;
                slider_exp.value = 1;
                image_sliderfill.color = color_sliderfillfull;

            }
        }
        /// <summary>
        /// Selection toggles the highlight. The unuse button is hidden first and shown again only
        /// for a selected unit already in the deck; an unselected row hides use but does not touch
        /// cancel.
        /// </summary>
        public void SetActiveState(bool value){
            //--------------------------
            image_active.enabled = value;
            button_unuse.gameObject.SetActive(false);
            if(value){
                Formation formation = RepositoryManager.Instance.GetFormation(GameManager.Instance.GetDeckIndex(), unitData.unitId);
                if(formation != null){
                    button_use.gameObject.SetActive(false);
                    button_unuse.gameObject.SetActive(true);
                }else{
                    button_use.gameObject.SetActive(true);
                    button_unuse.gameObject.SetActive(false);
                }
            }else{
                button_use.gameObject.SetActive(false);
            }
        }
    }
}
