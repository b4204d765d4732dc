using System;
using System.Collections.Generic;

namespace EllaLor
{
    // The server's records (DynamoDB items), PascalCase as the server sends them.

    [Serializable]
    public class DDBPlayer
    {
        public string PlayerId;
        public string Name;
        public int Level;
        public int Exp;
        public string ArenaGrade;       // an ArenaGrade name, null before the first arena match
        public int ArenaPoint;
        public string LastPlayCampaign;
        public int LastPlayStage;       // the stage of LastPlayCampaign the player plays next
        public int Coin;
        public int PurpleGem;
        public int OrangeGem;
        public int DeckIndex;
        public List<List<DDBFormation>> Formations;     // decks of slots
    }

    [Serializable]
    public class DDBFormation
    {
        public int SlotIndex;
        public string UnitId;
    }

    [Serializable]
    public class DDBUnit
    {
        public string UnitId;
        public string UnitType;         // a UnitType name
        public string UnitGrade;        // a UnitGrade name
        public string Name;
        public int BaseAttack;
        public int BaseEfficiency;
        public int BaseDefense;
        public int BaseLife;
        public int BaseMagicAttack;
        public int BaseMagicResist;
        public string ReferenceId;
        public string Portrait;
        public string CreationDateTime;
        public DDBUnitMeta UnitMeta;
        public DDBUnitStyle UnitStyle;
    }

    [Serializable]
    public class DDBUnitMeta
    {
        public int Level;
        public int Exp;
        public int Rebirth;
    }

    [Serializable]
    public class DDBUnitStyle
    {
        public string HairColor;
        public string SkinColor;
        public string ClothColor;
        public int HairStyle;
        public int MustacheStyle;
        public int ClothStyle;
    }

    [Serializable]
    public class DDBItem
    {
        public string HaveId;
        public string ItemId;
        public int Level;
        public string UnitId;           // the unit that wears it, if any
    }

    // A transaction the server opened for the player (TransactionType name and the JSON message it came with).
    [Serializable]
    public class DDBTransaction
    {
        public string TransactionId;
        public string PlayerId;
        public string TransactionType;
        public string Message;
        public string CreationDateTime;
    }

    // Records that the game passes on without reading them.

    [Serializable]
    public class DDBMaterial
    {
    }

    [Serializable]
    public class DDBLogSet
    {
    }
}
