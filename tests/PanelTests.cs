/*
 * Builds a LobbyManager tagged LobbyManager and a ChestResultPanel, then sets each result state
 * and checks that closing the panel steps back to its parent state (inbox or chest) and hides the
 * panel.
 */
using EllaLor;
using UnityEngine;
using Xunit;

// A panel's Close leaves the back button's state at the panel above it.
public class PanelTests
{
    [Fact]
    public void ChestResultClosesBackToWhereItWasOpened()
    {
        Engine.Reset();
        GameObject lobby = new GameObject("LobbyManager");
        lobby.tag = "LobbyManager";
        LobbyManager lm = lobby.AddComponent<LobbyManager>();
        ChestResultPanel panel = new GameObject().AddComponent<ChestResultPanel>();

        lm.lobbySceneState = LobbySceneState.inbox_giftresult;
        panel.CloseChestResultPanel();
        Assert.Equal(LobbySceneState.inbox, lm.lobbySceneState);
        Assert.False(panel.gameObject.activeSelf);

        lm.lobbySceneState = LobbySceneState.chest_rewardresult;
        panel.CloseChestResultPanel();
        Assert.Equal(LobbySceneState.chest, lm.lobbySceneState);
    }
}
