/*
 * Builds and drives the battle dock. Init makes one card for each deck unit and indexes the cards
 * by unitId. The update methods pass life, status, up state and messages to a card, found by
 * unitId or slot. SelectDockListItem marks one card, or none, and keeps the spell dock, the gather
 * button and the attack range in step with the chosen unit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    // The deck's units during a battle; unitId is the unit selected in the dock (empty: none)
    public class PlayDockPanel : MonoBehaviour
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

        private PlayUIManager _pum;
        public PlayUIManager pum
        {
            get
            {
                if (_pum == null)
                {
                    _pum = GameObject.FindGameObjectWithTag("PlayUIManager").GetComponent<PlayUIManager>();
                }
                return _pum;
            }
        }

        private UnitManager _um;
        public UnitManager um
        {
            get
            {
                if (_um == null)
                {
                    _um = GameObject.FindGameObjectWithTag("UnitManager").GetComponent<UnitManager>();
                }
                return _um;
            }
        }

        public string unitId = string.Empty;

        public Transform container_listitem;
        public PlayDockListItemWrapper listItemWrapperPrefab;

        /// <summary>
        /// Both dictionaries use the deck's unitIds as keys; this one holds each wrapper's inner
        /// list item.
        /// </summary>
        public Dictionary<string, PlayDockListItem> dockUnitDictionary = new Dictionary<string, PlayDockListItem>();
        public Dictionary<string, PlayDockListItemWrapper> dockUnitWrapperDictionary = new Dictionary<string, PlayDockListItemWrapper>();

        // One card for each unit of the selected deck
        public void Init()
        {
            // Cards from an earlier Init are destroyed before rebuilding, so calling Init again
            // does not stack cards.
            foreach (PlayDockListItemWrapper wrapper in dockUnitWrapperDictionary.Values)
            {
                Destroy(wrapper.gameObject);
            }
            dockUnitDictionary.Clear();
            dockUnitWrapperDictionary.Clear();
            unitId = string.Empty;

            List<Formation> formationList = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex());
            foreach (Formation formation in formationList)
            {
                if (string.IsNullOrEmpty(formation.unitId))
                {
                    // Empty formation slots get no card.
                    continue;
                }

                PlayDockListItemWrapper wrapper = Instantiate(listItemWrapperPrefab);
                wrapper.transform.SetParent(container_listitem);
                // SetParent keeps world scale by default, so the local scale is reset to show the
                // card at its prefab size inside the container.
                wrapper.transform.localScale = Vector3.one;
                wrapper.Init(formation.unitId, formation.slotIndex);

                // A unitId repeated in the deck makes Add throw, so deck units must be distinct.
                dockUnitWrapperDictionary.Add(formation.unitId, wrapper);
                dockUnitDictionary.Add(formation.unitId, wrapper.listItem);
            }
        }

        public void InitListItemMessage()
        {
            foreach (PlayDockListItem listItem in dockUnitDictionary.Values)
            {
                listItem.SetMessage(string.Empty);
            }
        }

        public void SetListItemMessage(int slotIndex, string message)
        {
            // Every card whose slotIndex matches gets the message.
            foreach (PlayDockListItem listItem in dockUnitDictionary.Values)
            {
                if (listItem.slotIndex == slotIndex)
                {
                    listItem.SetMessage(message);
                }
            }
        }

        public void UpdateUnitLife(string unitId, int life)
        {
            // Throws KeyNotFoundException for a unit with no card; the two methods below behave
            // the same way.
            dockUnitDictionary[unitId].UpdateLife(life);
        }

        public void UpdateUnitStatus(string unitId, UnitStatus unitStatus)
        {
            dockUnitDictionary[unitId].UpdateStatus(unitStatus);
        }

        public void SetListItemUp(string unitId, bool isUp)
        {
            dockUnitDictionary[unitId].SetUp(isUp);
        }

        // Selects a card (null: none) and shows the spell dock and the attack range of its unit
        public void SelectDockListItem(PlayDockListItem item)
        {
            foreach (PlayDockListItem listItem in dockUnitDictionary.Values)
            {
                // Passing null unmarks every card.
                listItem.SetSelected(listItem == item);
            }

            if (item == null)
            {
                unitId = string.Empty;
                pum.panel_control.button_gather.interactable = false;
                uim.playSpellDock.SetSpellDockActive(false);
                uim.attackRange.SetAttackRangeActive(false);
                return;
            }

            unitId = item.unitId;
            uim.playSpellDock.MakePlaySpellDock(unitId);
            // The spell dock is placed at the card's slot.
            uim.playSpellDock.SetSpellDockPosition(item.slotIndex);
            uim.playSpellDock.SetSpellDockActive(true);

            UnitThinker unitThinker = um.GetPlayerUnitComponent(unitId);
            // The gather button and attack range need a unit that UnitManager returns and that is
            // not dead. A dead unit, or one UnitManager does not return, still gets its spell
            // dock.
            bool isOnField = unitThinker != null && !unitThinker.unitHealth.dead;
            pum.panel_control.button_gather.interactable = isOnField;
            if (isOnField)
            {
                // The attack grid is refreshed for this unit before the range is shown.
                uim.UpdateAttackGrid(unitThinker);
            }
            uim.attackRange.SetAttackRangeActive(isOnField);
        }
    }
}
