/*
 * Holds a reference to each lobby panel and to the resources overlay. Init resets the overlay,
 * then hides each panel's result and detail sub-panels before the panel itself, so a panel opened
 * later starts with only its own view showing. LoadStage only forwards stage and room data to the
 * stage-info panel; it does not show the panel.
 */
using UnityEngine;

namespace EllaLor
{
    // The lobby's panels and overlays (tag LobbyUIManager).
    public class LobbyUIManager : MonoBehaviour
    {
        [Header("OverUI")]
        public OverUIPanel resourcesOverUI;

        [Header("Panels")]
        public ArenaPanel panel_arena;
        public CampaignPanel panel_campaign;
        public CraftPanel panel_craft;
        public HirePanel panel_hire;
        public UnitInfoPanel panel_unitinfo;
        public PlayerPanel panel_player;
        public SettingPanel panel_setting;
        public ShopPanel panel_shop;
        public LobbyStageInfoPanel panel_stageinfo;
        public ChestPanel panel_chest;
        public MessagePanel panel_message;
        public InboxPanel panel_inbox;
        public BuffPanel panel_buff;

        // The lobby opens at root: every panel and overlay hidden.
        public void Init()
        {
            resourcesOverUI.Reset();
            // Sub-panels are hidden one by one because deactivating a parent leaves a child's own
            // active flag set, and an active child would show again once the parent is reopened.
            panel_arena.panel_arenaresult.gameObject.SetActive(false);
            panel_arena.panel_arenaplayer.gameObject.SetActive(false);
            panel_arena.gameObject.SetActive(false);
            panel_campaign.panel_campaignresult.gameObject.SetActive(false);
            panel_campaign.gameObject.SetActive(false);
            // Some sub-panels are held as GameObjects and others as components, so some lines call
            // SetActive directly and others go through gameObject.
            panel_craft.panel_result.SetActive(false);
            panel_craft.gameObject.SetActive(false);
            panel_hire.gameObject.SetActive(false);
            panel_unitinfo.panel_upgradeitem.gameObject.SetActive(false);
            panel_unitinfo.panel_useitemresult.gameObject.SetActive(false);
            panel_unitinfo.panel_upgradeunit.gameObject.SetActive(false);
            panel_unitinfo.panel_salvageresult.SetActive(false);
            panel_unitinfo.gameObject.SetActive(false);
            panel_player.gameObject.SetActive(false);
            // All four settings sub-screens are closed so that none is left open when settings is
            // shown next.
            panel_setting.panel_contact.SetActive(false);
            panel_setting.panel_credit.SetActive(false);
            panel_setting.panel_language.SetActive(false);
            panel_setting.panel_camera.SetActive(false);
            panel_setting.gameObject.SetActive(false);
            panel_shop.panel_packageresult.gameObject.SetActive(false);
            panel_shop.panel_buyresult.SetActive(false);
            panel_shop.gameObject.SetActive(false);
            panel_stageinfo.gameObject.SetActive(false);
            panel_chest.panel_rewardchestinfo.gameObject.SetActive(false);
            panel_chest.panel_chestresult.gameObject.SetActive(false);
            panel_chest.panel_rest.gameObject.SetActive(false);
            panel_chest.gameObject.SetActive(false);
            panel_message.gameObject.SetActive(false);
            panel_inbox.panel_inboxresult.gameObject.SetActive(false);
            panel_inbox.gameObject.SetActive(false);
            panel_buff.gameObject.SetActive(false);
        }

        // Init StageInfoPanel
        public void LoadStage(StageModel stageData, RoomModel roomData)
        {
            // The data is stored on the panel; opening the panel and setting the scene state
            // happen elsewhere.
            panel_stageinfo.LoadStage(stageData, roomData);
        }
    }
}
