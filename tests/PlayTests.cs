/*
 * Takes a new player from the title through the lobby into the Play scene with StartPlay, then
 * runs simulated time and checks the battle. The arrange callback runs in the lobby, so edits to
 * repository stage data, PlayerManager buffs or ArenaManager's opponent reach the stage as it is
 * built. Results are read from the panels, from TypedConsole.Screen lines, and from
 * Engine.exceptions, which must stay empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EllaLor;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The battle as the start builds it, entered by a new player from the title through the lobby.
public class PlayTests
{
    // A new player in the lobby, with auto spawn set as the settings keep it; arrange runs before the battle starts.
    private static PlayManager StartPlay(bool autoSpawn, Action arrange = null)
    {
        TitleTests.StartTitle();
        // Set after StartTitle's Engine.Reset and before the battle is built.
        GameManager.Instance.useRandomSeed = false;
        TitleTests.Type("click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm");
        // Written after sign-in and before start, so the value is in place when the battle reads
        // its settings.
        PlayerPrefs.SetInt("autoSpawn", autoSpawn ? 1 : 0);
        TitleTests.Type("click button_start");
        if (arrange != null)
        {
            arrange();
        }
        // The Play scene must be active before the manager is looked up by its tag.
        TitleTests.Type("call LobbyManager LoadPlayScene");
        Assert.Equal("Play", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return GameObject.FindGameObjectWithTag("PlayManager").GetComponent<PlayManager>();
    }

    private static bool ResultOpen(PlayManager pm)
    {
        // activeSelf of the result panel is the signal RunUntil polls for the end of a battle.
        return pm.pum.panel_stageresult.gameObject.activeSelf;
    }

    [Fact]
    public void AutoSpawnedUnitsWinTheFirstTutorialStageAndTheResultShowsTheirExpAndSpoils()
    {
        PlayManager pm = StartPlay(autoSpawn: true);
        Assert.Equal("tutorial", GameManager.Instance.currentCampaign.campaignId);
        Assert.Equal(1, pm.sm.currentStage.stageId);
        Assert.NotNull(pm.rewardTransaction);
        Assert.Equal("PROGRESSREWARD", pm.rewardTransaction.TransactionType);

        // RunUntil gives false if 180 simulated seconds pass without the panel opening, which
        // fails the test instead of hanging it.
        Assert.True(Engine.RunUntil(() => ResultOpen(pm), 180f));

        PlayStageResultPanel result = pm.pum.panel_stageresult;
        Assert.Equal(StageResultType.clear, result.stageResultType);
        Assert.Equal(PlaySceneState.stageresult, pm.playSceneState);
        Assert.NotEmpty(pm.um.spawnedPlayerUnitIdList);
        Dictionary<string, int> exp = pm.pum.panel_spoil.expDictionary;
        Dictionary<string, int> spoils = pm.pum.panel_spoil.spoilDictionary;
        Assert.NotEmpty(exp);
        List<string> screen = TypedConsole.Screen();
        Assert.Contains("text_result: Stage clear!", screen);
        foreach (KeyValuePair<string, int> unitExp in exp)
        {
            // Each unit's gained exp in the spoil panel must match the text on its dock entry and
            // appear on screen as "Name +N Exp".
            Assert.Equal(unitExp.Value.ToString(), pm.uim.dockPanel.dockUnitDictionary[unitExp.Key].text_exp.text);
            Assert.Contains("text_exp: " + RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(unitExp.Key).name + " +" + unitExp.Value + " Exp", screen);
        }
        foreach (KeyValuePair<string, int> spoil in spoils)
        {
            Assert.Contains("text_spoil: " + RepositoryManager.Instance.GetItemData(spoil.Key).name + " x" + spoil.Value, screen);
        }
        // A clear shows next and no retry; the timeout test checks the reverse.
        Assert.Contains("[button_next]", screen);
        Assert.DoesNotContain("[button_retry]", screen);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AutoSpawnedUnitsBeatTheBossStageAndItsNextButtonEndsTheTutorialInTheLobby()
    {
        // The stage id is set in the lobby, before LoadPlayScene, so the battle builds stage 5
        // instead of stage 1.
        PlayManager pm = StartPlay(autoSpawn: true, () => PlayerManager.Instance.stageId = 5);
        // nextStageId -1 marks the last tutorial stage, whose next button then goes to the Lobby.
        Assert.Equal(-1, pm.sm.currentStage.nextStageId);
        // The unit at the room's boss marker must carry the boss flag.
        Assert.True(pm.sm.currentRoomData.GetUnitOpFromMapNode(pm.sm.currentRoomData.GetMarker("boss")).isBoss);

        Assert.True(Engine.RunUntil(() => ResultOpen(pm), 150f));
        Assert.Equal(StageResultType.clear, pm.pum.panel_stageresult.stageResultType);
        TitleTests.Type("click button_next");
        Assert.Equal("Lobby", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WithoutUnitsTheStageIsLostOnTimeoutAndTheLobbyOpensTheCampaignResult()
    {
        // a short stage without enemies, so that nothing but the time ends it
        PlayManager pm = StartPlay(autoSpawn: false, delegate
        {
            // The repository's stage object is edited in place, so the battle built next reads
            // time 10 and unitCount 0.
            StageModel stageData = RepositoryManager.Instance.GetCampaignStageData("tutorial", 1);
            stageData.time = 10;
            stageData.unitCount = 0;
        });
        // With time 10 the timer already reads 00:09 when StartPlay returns.
        Assert.Equal("00:09", pm.pum.text_time.text);

        // The limit is twice the stage time, so only a stage that never ends fails here.
        Assert.True(Engine.RunUntil(() => ResultOpen(pm), 20f));
        Assert.Equal(StageResultType.timeout, pm.pum.panel_stageresult.stageResultType);
        Assert.Empty(pm.um.spawnedPlayerUnitIdList);
        List<string> screen = TypedConsole.Screen();
        Assert.Contains("text_result: Time is up.", screen);
        Assert.Contains("[button_retry]", screen);
        Assert.DoesNotContain("[button_next]", screen);

        // Leaving a lost campaign stage for the lobby opens the campaign result panel and leaves
        // the arena result flag off.
        TitleTests.Type("click button_lobby");
        LobbyManager lm = GameObject.FindGameObjectWithTag("LobbyManager").GetComponent<LobbyManager>();
        Assert.True(lm.lum.panel_campaign.panel_campaignresult.gameObject.activeInHierarchy);
        Assert.False(ArenaManager.Instance.showArenaResult);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LoadNextStageMovesOnToTheNextStageIdAndItsTutorial()
    {
        PlayManager pm = StartPlay(autoSpawn: false);
        pm.LoadNextStage();
        // Two simulated seconds let the stage transition finish before its panel, stage id and
        // state are checked.
        TitleTests.Type("wait 2");

        Assert.Equal(2, pm.sm.currentStage.stageId);
        Assert.Equal(2, PlayerManager.Instance.stageId);
        Assert.Equal(PlaySceneState.root, pm.playSceneState);
        Assert.False(pm.pum.stageTransition.gameObject.activeSelf);
        Assert.Contains("text_stagename: " + LanguageManager.Instance.GetTranslate("stage_tutorial_2"), TypedConsole.Screen());
        Assert.Contains("text_toast: " + LanguageManager.Instance.GetTranslate("tutorial_2_1"), TypedConsole.Screen());
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PaidBuffsWorkOnlyUntilTheirExpiryTime()
    {
        PlayManager pm = StartPlay(autoSpawn: false, delegate
        {
            // The SP boost expired a second ago while the speed and auto-spell boosts run an hour
            // more, so only the first must be off.
            PlayerManager.Instance.buffExpireTimeDictionary["buff_spboost"] = DateTime.Now.AddSeconds(-1);
            PlayerManager.Instance.buffExpireTimeDictionary["buff_speedboost"] = DateTime.Now.AddHours(1);
            PlayerManager.Instance.buffExpireTimeDictionary["buff_autospell"] = DateTime.Now.AddHours(1);
            GameManager.Instance.SetAutoSpell(true);
        });

        // The speed boost sets the time scale to 1.5.
        Assert.Equal(1.5f, Time.timeScale);
        Assert.True(pm.isSpeedBoostOn && pm.isAutoSpellOn);
        Assert.True(pm.pum.on_buff_speedboost.activeSelf && pm.pum.on_buff_autospell.activeSelf && pm.pum.on_autospell.activeSelf);
        Assert.False(pm.pum.on_buff_spboost.activeSelf);
        // SP fills one a second at level 1 (the expired SP boost would halve that)
        int sp = pm.currentSp;
        // Engine.Run is given unscaled seconds: 4 / 1.5 ≈ 2.67 seconds at scale 1.5 is 4 game
        // seconds, so at one SP a second the count rises by exactly 4.
        Engine.Run(4f / 1.5f);
        Assert.Equal(sp + 4, pm.currentSp);

        // Expiring auto spell and reloading the stage must turn it off in PlayManager, in
        // GameManager's setting and in the UI.
        PlayerManager.Instance.buffExpireTimeDictionary["buff_autospell"] = DateTime.Now.AddSeconds(-1);
        pm.LoadCurrentStage();
        TitleTests.Type("wait 1");
        Assert.False(pm.isAutoSpellOn || GameManager.Instance.GetAutoSpell() || pm.pum.on_autospell.activeSelf);
        Assert.Empty(Engine.exceptions);
    }

    // The opponent: another player on the server stand-in, as a match would find one.
    private static void SetOpponent()
    {
        Func<string, object, JObject> invoke = (function, request) => JObject.Parse(GameServer.Lambda.Invoke(function, JObject.FromObject(request).ToString()));
        string token = (string)invoke("SignIn", new { LoginType = "google", UserId = "bob", Token = "bob" })["AWSToken"];
        // The name is sent as Base64 of its UTF-8 bytes; the reply record carries the Player,
        // Units and Items used below.
        JObject record = invoke("PutPlayer", new { Name = Convert.ToBase64String(Encoding.UTF8.GetBytes("Bob")), AWSToken = token });

        ArenaManager am = ArenaManager.Instance;
        am.opponentPlayer = record["Player"].ToObject<DDBPlayer>();
        am.opponentPlayerUnit = record["Units"].ToObject<List<DDBUnit>>();
        // The dictionary is emptied first so it holds only this opponent's items.
        am.opponentUnitItemsDictionary.Clear();
        foreach (DDBItem item in record["Items"].ToObject<List<DDBItem>>())
        {
            // Each item is cast to EquipmentModel, so an item id without equipment data would
            // throw here. Weapons go to the weapon slot and any other equipment type to the tool
            // slot.
            EquipmentModel data = (EquipmentModel)RepositoryManager.Instance.GetItemData(item.ItemId);
            int slotIndex = data.equipmentType == EquipmentType.weapon ? UnitEquipment.weaponSlotIndex : UnitEquipment.toolSlotIndex;
            List<UnitItem> unitItems = am.GetUnitItems(item.UnitId);
            unitItems[slotIndex] = new UnitItem(item.ItemId, item.Level);
            am.opponentUnitItemsDictionary[item.UnitId] = unitItems;
        }
        // Play type arena with arena_a makes LoadPlayScene build an arena stage.
        GameManager.Instance.playType = PlayType.arena;
        GameManager.Instance.SetArena(RepositoryManager.Instance.GetArena(ArenaGrade.arena_a));
    }

    [Fact]
    public void AnArenaBattleSpawnsTheOpponentsDeckWithItsOwnEquipment()
    {
        PlayManager pm = StartPlay(autoSpawn: false, SetOpponent);
        Assert.Equal(StageType.arena, pm.sm.currentStage.stageType);

        ArenaManager am = ArenaManager.Instance;
        // Deck ids come from the formation at the opponent's deck index; both sides are sorted
        // because spawn order need not match deck order.
        string[] deck = am.opponentPlayer.Formations[am.opponentPlayer.DeckIndex].Select(f => f.UnitId).ToArray();
        List<UnitThinker> opponents = pm.um.opponentUnitComponents;
        Assert.Equal(deck.OrderBy(id => id), opponents.Select(u => u.unitData.unitId).OrderBy(id => id));
        foreach (UnitThinker opponent in opponents)
        {
            Assert.Equal(Camp.camp_b, opponent.myCamp);
            Assert.True(opponent.unitOp.isOpponentUnit);
            UnitItem weapon = am.opponentUnitItemsDictionary[opponent.unitData.unitId][UnitEquipment.weaponSlotIndex];
            ItemModel wielded = opponent.unitEquipment.equipmentSlots[UnitEquipment.weaponSlotIndex].itemData;
            // Weapon ids are compared with null for an empty slot on either side, so an unequipped
            // opponent must also spawn unequipped.
            Assert.Equal(weapon == null ? null : weapon.itemId, wielded == null ? null : wielded.itemId);
        }
        // Start SP must be 10 * 2 = 20, or maxSp when that is lower.
        Assert.Equal(Mathf.Clamp(10 * 2, 0, pm.maxSp), pm.startSp);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PauseStopsTheBattleAndTheBackButtonResumesIt()
    {
        PlayManager pm = StartPlay(autoSpawn: false);

        // Pause sets the time scale to 0; Escape must restore 1 and the root state and hide the
        // pause panel.
        TitleTests.Type("click button_pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(PlaySceneState.pause, pm.playSceneState);

        TitleTests.Type("key Escape");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(PlaySceneState.root, pm.playSceneState);
        Assert.False(pm.pum.panel_pause.gameObject.activeSelf);
    }
}
