/*
 * Serializable message classes for the game's server calls: request types carry ids, counts and a
 * token that their constructors set, and response types carry the updated player, item and unit
 * records. The response types declare no constructors, so their public fields stay at default
 * values until a serializer fills them by name. SetFormationRequest and UnsetFormationRequest
 * derive from APIRequest and declare no AWSToken field of their own. SelectDeckRequest has neither
 * a token nor a base class.
 */
using System.Collections.Generic;
using UnityEngine;

using System; // For Serializable

namespace EllaLor{
    /// <summary>
    /// The reply to a salvage call pairs the item record with a list of material records, so a
    /// caller can update both from one message.
    /// </summary>
    [System.Serializable]
    public class SalvageResponse{
        public DDBItem Item;
        public List<DDBMaterial> Material;
    }
    /// <summary>
    /// The sell reply returns the player and the item together, so balances and the inventory entry
    /// can be refreshed from the same reply.
    /// </summary>
    [System.Serializable]
    public class SellResponse{
        public DDBPlayer Player;
        public DDBItem Item;
    }
    [System.Serializable]
    public class ItemUpgradeResponse{
        public DDBPlayer Player;
        public DDBItem Item;
    }
    /// <summary>
    /// Upgrade and rebirth replies for units have the same shape, a player plus a unit, but are
    /// kept as separate types.
    /// </summary>
    [System.Serializable]
    public class UnitUpgradeResponse{
        public DDBPlayer Player;
        public DDBUnit Unit;
    }    
    [System.Serializable]
    public class UnitRebirthResponse{
        public DDBPlayer Player;
        public DDBUnit Unit;
    }
    /// <summary>
    /// Request classes
    /// </summary>
    [System.Serializable]
    public class SalvageRequest{
        public string HaveId;
        /// <summary>
        /// Quantity is copied as given, so zero or a negative count reaches the server unchanged.
        /// </summary>
        public int Quantity;
        public string AWSToken;
        /// <summary>
        /// Parameters share the field names, so each assignment needs the this. prefix; without it
        /// the parameter would be assigned to itself and the field would stay at its default.
        /// </summary>
        public SalvageRequest(string HaveId, int Quantity, string AWSToken){
            this.HaveId = HaveId;
            this.Quantity = Quantity;
            this.AWSToken = AWSToken;
        }
    }
    [System.Serializable]
    public class ItemUpgradeRequest{
        public string HaveId;
        public string AWSToken;
        public ItemUpgradeRequest(string HaveId, string AWSToken){
            this.HaveId = HaveId;
            this.AWSToken = AWSToken;
        }
    }
    /// <summary>
    /// The equip and unequip requests carry the same three fields, so only the type distinguishes
    /// them.
    /// </summary>
    [System.Serializable]
    public class ItemEquipRequest{
        public string UnitId;
        public string HaveId;
        public string AWSToken;
        public ItemEquipRequest(string UnitId, string HaveId, string AWSToken){
            this.UnitId = UnitId;
            this.HaveId = HaveId;
            this.AWSToken = AWSToken;
        }
    }
    [System.Serializable]
    public class ItemUnequipRequest{
        public string UnitId;
        public string HaveId;
        public string AWSToken;
        public ItemUnequipRequest(string UnitId, string HaveId, string AWSToken){
            this.UnitId = UnitId;
            this.HaveId = HaveId;
            this.AWSToken = AWSToken;
        }
    } 
    [System.Serializable]
    public class SellItemRequest{
        public string HaveId;
        public int Quantity;
        public string AWSToken;
        public SellItemRequest(string HaveId, int Quantity, string AWSToken){
            this.HaveId = HaveId;
            this.Quantity = Quantity;
            this.AWSToken = AWSToken;
        }
    }   
    [System.Serializable]
    public class UnitUpgradeRequest{
        public string UnitId;
        public string AWSToken;
        public UnitUpgradeRequest(string UnitId, string AWSToken){
            this.UnitId = UnitId;
            this.AWSToken = AWSToken;
        }
    }    
    [System.Serializable]
    public class UnitRebirthRequest{
        public string UnitId;
        public string AWSToken;
        public UnitRebirthRequest(string UnitId, string AWSToken){
            this.UnitId = UnitId;
            this.AWSToken = AWSToken;
        }
    }             
    /// <summary>
    /// DeckIndex picks the deck and SlotIndex the position within it; UnitId names the unit placed
    /// there.
    /// </summary>
    [System.Serializable]
    public class SetFormationRequest: APIRequest{
        public string PlayerId;
        public int DeckIndex;
        public int SlotIndex;
        public string UnitId;
        public SetFormationRequest(string PlayerId, int DeckIndex, int SlotIndex, string UnitId){
            this.PlayerId = PlayerId;
            this.DeckIndex = DeckIndex;
            this.SlotIndex = SlotIndex;
            this.UnitId = UnitId;
        }
    }
    /// <summary>
    /// Unlike SetFormationRequest, this request has no UnitId, because it only names the deck and
    /// slot to clear.
    /// </summary>
    [System.Serializable]
    public class UnsetFormationRequest: APIRequest{
        public string PlayerId;
        public int DeckIndex;
        public int SlotIndex;
        public UnsetFormationRequest(string PlayerId, int DeckIndex, int SlotIndex){
            this.PlayerId = PlayerId;
            this.DeckIndex = DeckIndex;
            this.SlotIndex = SlotIndex;
        }
    }
    /// <summary>
    /// Buying a slot sends SlotIndex but no DeckIndex, so the slot is identified without a deck.
    /// </summary>
    [System.Serializable]
    public class BuyFormationRequest{
        public string PlayerId;
        public int SlotIndex;
        public string AWSToken;
        public BuyFormationRequest(string PlayerId, int SlotIndex, string AWSToken){
            this.PlayerId = PlayerId;
            this.SlotIndex = SlotIndex;
            this.AWSToken = AWSToken;
        }
    }    
    [System.Serializable]
    public class SelectDeckRequest{
        public string PlayerId;
        public int DeckIndex;
        public SelectDeckRequest(string PlayerId, int DeckIndex){
            this.PlayerId = PlayerId;
            this.DeckIndex = DeckIndex;
        }
    }  
    /// <summary>
    /// The reply echoes SlotIndex next to the updated player.
    /// </summary>
    [System.Serializable]
    public class BuyFormationResponse{
        public DDBPlayer Player;
        public int SlotIndex;
    }  
    [System.Serializable]
    public class UseItemRequest{
        public string HaveId;
        public string UnitId;
        public string AWSToken;
        public UseItemRequest(string HaveId, string UnitId, string AWSToken){
            this.HaveId = HaveId;
            this.UnitId = UnitId;
            this.AWSToken = AWSToken;
        }
    }                        
    /// <summary>
    /// Using an item on a unit returns the player, unit and item, a list of log entries, and
    /// whether the unit levelled up.
    /// </summary>
    [System.Serializable]
    public class UseItemResponse{
        public DDBPlayer Player;
        public DDBUnit Unit;
        public DDBItem Item;
        public List<DDBLogSet> Log;
        public bool IsLevelUp;
    }    
}
