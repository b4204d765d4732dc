/*
 * Drives the game from a fresh title into the lobby with TitleTests' typed commands, then checks
 * what the lobby builds and how it reacts. EnterLobby signs in, names the player and presses
 * start, so every test begins with its own engine reset and new save folder. The tests then check
 * three things: deck units and NPCs standing at the room's named markers, the chat lines spoken
 * over simulated seconds, and the back-button state chain from a campaign result down to quitting.
 * The last test checks the calls that leave the lobby for another scene.
 */
using System.Collections.Generic;
using System.Linq;
using EllaLor;
using UnityEngine;
using Xunit;

// The lobby as the start builds it, entered by a new player from the title.
public class LobbyTests
{
    /// <summary>
    /// campaignResult is written to CampaignManager after sign-in but before start, so the lobby
    /// sees it when it loads; the campaign test then expects the lobby to have reset it to false.
    /// </summary>
    private static LobbyManager EnterLobby(bool campaignResult = false)
    {
        TitleTests.StartTitle();
        TitleTests.Type("click button_facebooklogin", "type input_playername Ada", "click button_playerconfirm");
        CampaignManager.Instance.showCampaignResult = campaignResult;
        TitleTests.Type("click button_start");
        return GameObject.FindGameObjectWithTag("LobbyManager").GetComponent<LobbyManager>();
    }

    /// <summary>
    /// The unit must stand on the marker's map node in the current room and at the world position
    /// StageManager computes for that node with "g". It must also be active in the hierarchy, so a
    /// unit that is placed but hidden fails.
    /// </summary>
    private static void AssertAtMarker(UnitThinker unit, string marker)
    {
        StageManager sm = unit.unitMovement.sm;
        MapNode mapNode = sm.currentRoomData.GetMapNodeObjectPropertySet(marker).mapNode;
        Assert.Equal(mapNode, unit.unitMovement.mapNode);
        Assert.Equal(sm.GetPositionFromMapNode(sm.currentRoomData, mapNode, "g"), unit.transform.position);
        Assert.True(unit.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheDecksUnitsAndTenNpcsSitAtTheirMarkersAndChat()
    {
        LobbyManager lm = EnterLobby();

        string[] deck = RepositoryManager.Instance.GetDeck(GameManager.Instance.GetDeckIndex()).Select(f => f.unitId).ToArray();
        Assert.Equal(GameServer.Lambda.starterUnits.Length, deck.Length);
        Assert.Equal(deck, lm.playerUnit.Select(u => u.unitData.unitId));
        for (int i = 0; i < deck.Length; i++)
        {
            AssertAtMarker(lm.playerUnit[i], "unitposition_" + i);
        }
        // NPC ids run npc_0 to npc_9 in order, each on npcposition_i with the same index.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => "npc_" + i), lm.npc.Select(u => u.unitData.unitId));
        for (int i = 0; i < 10; i++)
        {
            AssertAtMarker(lm.npc[i], "npcposition_" + i);
        }

        // Within its first 20 seconds each deck unit says its line in a chat cloud; the NPCs stay quiet.
        string line = LanguageManager.Instance.GetTranslate("msg_lobby");
        // A cloud may close before the 20 seconds end, so each simulated second adds whoever shows
        // the line right then. SetEquals then needs every deck unit to have spoken and no NPC to
        // have shown that text.
        HashSet<UnitThinker> spoke = new HashSet<UnitThinker>();
        for (int second = 0; second < 20; second++)
        {
            Engine.Run(1f);
            spoke.UnionWith(lm.playerUnit.Concat(lm.npc).Where(u => u.unitHealth.healthUI.wrapper_message.activeInHierarchy
                && u.unitHealth.healthUI.text_message.text == line));
        }
        Assert.True(spoke.SetEquals(lm.playerUnit));
    }

    [Fact]
    public void ACampaignResultOpensItsPanelsAndTheBackButtonWalksDownToQuit()
    {
        // With the flag set, the lobby opens straight into campaign_result, the deepest of the
        // states the Escape presses walk back through.
        LobbyManager lm = EnterLobby(campaignResult: true);
        CampaignPanel campaign = lm.lum.panel_campaign;

        Assert.False(CampaignManager.Instance.showCampaignResult);
        Assert.True(campaign.panel_campaignresult.gameObject.activeInHierarchy);
        Assert.Equal(LobbySceneState.campaign_result, lm.lobbySceneState);

        // Each Escape closes one level: campaign_result to campaign (result panel hidden, campaign
        // panel still shown), then campaign to root (campaign panel hidden).
        TitleTests.Type("key Escape");
        Assert.False(campaign.panel_campaignresult.gameObject.activeSelf);
        Assert.True(campaign.gameObject.activeSelf);
        Assert.Equal(LobbySceneState.campaign, lm.lobbySceneState);

        TitleTests.Type("key Escape");
        Assert.False(campaign.gameObject.activeSelf);
        Assert.Equal(LobbySceneState.root, lm.lobbySceneState);

        string toast = "text_toast: " + LanguageManager.Instance.GetTranslate("ui_backtoquit");
        // At root the first Escape only shows the back-to-quit toast; Engine.quit is checked only
        // after the later presses.
        TitleTests.Type("key Escape");
        Assert.Contains(toast, TypedConsole.Screen());

        // A second press after the three seconds only toasts again; one within them quits.
        TitleTests.Type("wait 3", "key Escape");
        Assert.False(Engine.quit);
        Assert.Contains(toast, TypedConsole.Screen());
        TitleTests.Type("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void LobbyButtonsLeaveForThePlaySceneTheLobbyAgainOrTheTitle()
    {
        EnterLobby();
        TitleTests.Type("call LobbyManager LoadPlayScene");
        Assert.Equal("Play", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // EnterLobby resets the engine and builds a new lobby, so this reference is to a manager
        // from a lobby that is live again.
        LobbyManager lobby = EnterLobby();
        TitleTests.Type("call LobbyManager LoadLobbyScene");
        // After LoadLobbyScene the earlier manager must compare equal to null, as a destroyed
        // engine object does, while a new one carries the LobbyManager tag.
        Assert.True(lobby == null);
        Assert.NotNull(GameObject.FindGameObjectWithTag("LobbyManager"));

        TitleTests.Type("call LobbyManager TestApplicationReload");
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
