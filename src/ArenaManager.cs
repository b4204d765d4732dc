/*
 * Keeps the arena opponent's player, units and per-unit items across scene loads, together with a
 * flag for the lobby. Awake sets the static Instance and marks the object DontDestroyOnLoad.
 * GetUnitItems hands back a fresh list padded with nulls up to the equipment slot count, and
 * GetEquipmentSlotsData turns that list into slots through PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    public class ArenaManager : MonoBehaviour
    {
        public static ArenaManager Instance;

        [Header("Opponent")]
        public DDBPlayer opponentPlayer;
        public List<DDBUnit> opponentPlayerUnit = new List<DDBUnit>();
        // items of each opponent unit, indexed by equipment slot, null for an empty slot
        public Dictionary<string, List<UnitItem>> opponentUnitItemsDictionary = new Dictionary<string, List<UnitItem>>();

        // The lobby opens the arena result once after an arena play.
        public bool showArenaResult;

        private void Awake()
        {
            // Each Awake overwrites Instance, and Managers.Build only makes a new ArenaManager
            // while Instance is null.
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public List<UnitItem> GetUnitItems(string unitId)
        {
            // A new list is built on each call, so callers can change it without touching the
            // stored dictionary entry.
            List<UnitItem> unitItems = new List<UnitItem>();
            List<UnitItem> opponentUnitItems;
            if (opponentUnitItemsDictionary.TryGetValue(unitId, out opponentUnitItems))
            {
                unitItems.AddRange(opponentUnitItems);
            }
            // With n slots, an unknown unit id gives n nulls, and a unit with two stored items
            // gives those two followed by n-2 nulls. A stored list already longer than n is
            // returned whole.
            while (unitItems.Count < UnitEquipment.numberOfEquipmentSlot)
            {
                unitItems.Add(null);
            }
            return unitItems;
        }

        public List<EquipmentSlot> GetEquipmentSlotsData(string unitId)
        {
            return PlayerManager.MakeEquipmentSlots(GetUnitItems(unitId));
        }
    }
}
