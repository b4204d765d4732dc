// Stand-in for the game's server (AWS Lambda functions behind Cognito): written from SyncManager's calls, not the server's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServer
{
    // The server functions, in process: each takes a JSON request and answers JSON ({"Error": ...} when refused).
    // The records keep the DDB field names (DDBPlayer, DDBUnit, DDBItem, DDBTransaction) plus their owner's PlayerId,
    // in tables kept in one file, gameserver.json under Application.persistentDataPath. The server reads the
    // game's data (units, items) for the starter deck and for equipping.
    public static class Lambda
    {
        public const string fileName = "gameserver.json";
        public static readonly string[] starterUnits = { "hero_sword", "hero_spear", "hero_bow", "hero_pickaxe" };
        const int deckCount = 3;
        const int startCoin = 500;
        const int startPurpleGem = 10;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, fileName); } }

        class ServerError : Exception
        {
            public ServerError(string message) : base(message) { }
        }

        public static string Invoke(string function, string payload)
        {
            JObject db = Load();
            JObject request = JObject.Parse(payload);
            JObject answer;
            try
            {
                switch (function)
                {
                    case "SignIn": answer = SignIn(db, request); break;
                    case "GetPlayer": answer = PlayerState(db, (string)request["PlayerId"]); break;
                    case "PutPlayer": answer = PutPlayer(db, Account(db, request), request); break;
                    case "EquipItem": answer = EquipItem(db, Account(db, request), request); break;
                    case "ImportDoonaItem": answer = ImportDoonaItem(db, Account(db, request), request); break;
                    case "PutTransaction": answer = PutTransaction(db, Account(db, request), request); break;
                    default: throw new ServerError("no function " + function);
                }
            }
            catch (ServerError e)
            {
                return new JObject { ["Error"] = e.Message }.ToString(Formatting.None);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, db.ToString());
            return answer.ToString(Formatting.None);
        }

        static JObject Load()
        {
            JObject db = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
            foreach (string table in new[] { "Accounts", "Players", "Units", "Items", "Transactions" })
            {
                if (db[table] == null) db[table] = new JArray();
            }
            return db;
        }

        static JArray Table(JObject db, string name) { return (JArray)db[name]; }

        static IEnumerable<JObject> Rows(JObject db, string table, string key, string value)
        {
            return Table(db, table).Cast<JObject>().Where(r => (string)r[key] == value);
        }

        static string NewId() { return Guid.NewGuid().ToString(); }

        static string Now() { return DateTime.UtcNow.ToString("o"); }

        static JArray GameData(string path) { return JArray.Parse(Resources.Load<TextAsset>(path).text); }

        // "unitType" -> "UnitType"
        static string Pascal(string name) { return char.ToUpperInvariant(name[0]) + name.Substring(1); }

        // A sign-in of a Facebook or Google account: its session token (AWSToken) and its player, if it has one.
        static JObject SignIn(JObject db, JObject request)
        {
            if (string.IsNullOrEmpty((string)request["UserId"]) || string.IsNullOrEmpty((string)request["Token"]))
                throw new ServerError("the sign-in has no account");
            string accountId = request["LoginType"] + ":" + request["UserId"];
            JObject account = Rows(db, "Accounts", "AccountId", accountId).FirstOrDefault();
            if (account == null)
            {
                account = new JObject { ["AccountId"] = accountId, ["PlayerId"] = null };
                Table(db, "Accounts").Add(account);
            }
            account["AWSToken"] = NewId();
            return new JObject { ["AWSToken"] = account["AWSToken"], ["PlayerId"] = account["PlayerId"] };
        }

        static JObject Account(JObject db, JObject request)
        {
            string token = (string)request["AWSToken"];
            JObject account = token == null ? null : Rows(db, "Accounts", "AWSToken", token).FirstOrDefault();
            if (account == null) throw new ServerError("not signed in");
            return account;
        }

        static string PlayerIdOf(JObject account)
        {
            string playerId = (string)account["PlayerId"];
            if (playerId == null) throw new ServerError("the account has no player");
            return playerId;
        }

        // The player with its units and items.
        static JObject PlayerState(JObject db, string playerId)
        {
            JObject player = Rows(db, "Players", "PlayerId", playerId).FirstOrDefault();
            if (player == null) throw new ServerError("no player " + playerId);
            return new JObject
            {
                ["Player"] = player,
                ["Units"] = new JArray(Rows(db, "Units", "PlayerId", playerId)),
                ["Items"] = new JArray(Rows(db, "Items", "PlayerId", playerId))
            };
        }

        // A new player named Name (base64 of UTF-8) with the starter units, their items and a deck of them.
        static JObject PutPlayer(JObject db, JObject account, JObject request)
        {
            if (account["PlayerId"].Type != JTokenType.Null) throw new ServerError("the account has a player");
            string name = Encoding.UTF8.GetString(Convert.FromBase64String((string)request["Name"]));
            string playerId = NewId();
            JArray formations = new JArray();
            for (int i = 0; i < deckCount; i++) formations.Add(new JArray());
            foreach (JObject data in GameData("data/units").Cast<JObject>().Where(u => starterUnits.Contains((string)u["unitId"])))
            {
                string unitId = PutUnit(db, playerId, data);
                for (int i = 0; i < deckCount; i++)
                {
                    JArray deck = (JArray)formations[i];
                    deck.Add(new JObject { ["SlotIndex"] = deck.Count, ["UnitId"] = i == 0 ? unitId : "" });
                }
            }
            Table(db, "Players").Add(new JObject
            {
                ["PlayerId"] = playerId, ["Name"] = name, ["Level"] = 1, ["Exp"] = 0, ["ArenaGrade"] = null, ["ArenaPoint"] = 0,
                ["LastPlayCampaign"] = "tutorial", ["LastPlayStage"] = 1, ["Coin"] = startCoin, ["PurpleGem"] = startPurpleGem,
                ["OrangeGem"] = 0, ["DeckIndex"] = 0, ["Formations"] = formations
            });
            account["PlayerId"] = playerId;
            return PlayerState(db, playerId);
        }

        // A unit of the player made from the game's unit data (its id becomes ReferenceId), wearing the data's items.
        static string PutUnit(JObject db, string playerId, JObject data)
        {
            JObject unit = new JObject();
            foreach (JProperty p in data.Properties().Where(p => p.Value is JValue)) unit[Pascal(p.Name)] = p.Value;
            unit["ReferenceId"] = data["unitId"];
            unit["UnitId"] = NewId();
            unit["PlayerId"] = playerId;
            unit["CreationDateTime"] = Now();
            unit["UnitMeta"] = new JObject { ["Level"] = 1, ["Exp"] = 0, ["Rebirth"] = 0 };
            JObject style = new JObject();
            foreach (JProperty p in ((JObject)data["style"]).Properties()) style[Pascal(p.Name)] = p.Value;
            unit["UnitStyle"] = style;
            Table(db, "Units").Add(unit);
            foreach (JToken itemId in (JArray)data["items"] ?? new JArray())
            {
                if (itemId.Type != JTokenType.Null) PutItem(db, playerId, (string)itemId, (string)unit["UnitId"]);
            }
            return (string)unit["UnitId"];
        }

        static JObject PutItem(JObject db, string playerId, string itemId, string unitId)
        {
            JObject item = new JObject { ["PlayerId"] = playerId, ["HaveId"] = NewId(), ["ItemId"] = itemId, ["Level"] = 1, ["UnitId"] = unitId };
            Table(db, "Items").Add(item);
            return item;
        }

        // Puts the item (HaveId) on the unit (UnitId; none: takes it off); what the unit wore of that kind comes off.
        static JObject EquipItem(JObject db, JObject account, JObject request)
        {
            string playerId = PlayerIdOf(account);
            List<JObject> items = Rows(db, "Items", "PlayerId", playerId).ToList();
            JObject item = items.FirstOrDefault(i => (string)i["HaveId"] == (string)request["HaveId"]);
            if (item == null) throw new ServerError("no item " + request["HaveId"]);
            string unitId = (string)request["UnitId"];
            if (!string.IsNullOrEmpty(unitId))
            {
                if (!Rows(db, "Units", "PlayerId", playerId).Any(u => (string)u["UnitId"] == unitId)) throw new ServerError("no unit " + unitId);
                string kind = EquipmentType((string)item["ItemId"]);
                if (kind == null) throw new ServerError((string)item["ItemId"] + " is not equipment");
                foreach (JObject worn in items.Where(i => (string)i["UnitId"] == unitId && EquipmentType((string)i["ItemId"]) == kind))
                {
                    worn["UnitId"] = null;
                }
            }
            item["UnitId"] = string.IsNullOrEmpty(unitId) ? null : unitId;
            return PlayerState(db, playerId);
        }

        static string EquipmentType(string itemId)
        {
            JToken data = GameData("data/items").FirstOrDefault(i => (string)i["itemId"] == itemId);
            return data == null ? null : (string)data["equipmentType"];
        }

        // Items of the earlier game Doona by their order numbers (materials from 1, equipment from 101,
        // consumables from 301, each in the order of the item data): one of each from Min to Max.
        static JObject ImportDoonaItem(JObject db, JObject account, JObject request)
        {
            string playerId = PlayerIdOf(account);
            int min = (int)request["Min"], max = (int)request["Max"];
            Dictionary<string, int> next = new Dictionary<string, int> { ["material"] = 1, ["equipment"] = 101, ["consumable"] = 301 };
            JArray imported = new JArray();
            foreach (JToken data in GameData("data/items"))
            {
                string kind = data["equipmentType"] != null ? "equipment" : (string)data["itemType"] == "consumable" ? "consumable" : "material";
                int order = next[kind]++;
                if (order >= min && order <= max) imported.Add(PutItem(db, playerId, (string)data["itemId"], null));
            }
            JObject answer = PlayerState(db, playerId);
            answer["Imported"] = imported;
            return answer;
        }

        // Opens a transaction (e.g. PROGRESSREWARD with the stage's RewardMax) for the player.
        static JObject PutTransaction(JObject db, JObject account, JObject request)
        {
            JObject transaction = new JObject
            {
                ["TransactionId"] = NewId(), ["PlayerId"] = PlayerIdOf(account), ["TransactionType"] = request["TransactionType"],
                ["Message"] = request["Message"], ["CreationDateTime"] = Now()
            };
            Table(db, "Transactions").Add(transaction);
            return new JObject { ["Transaction"] = transaction };
        }
    }
}
