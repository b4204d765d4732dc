using UnityEngine;

namespace EllaLor
{
    // The lobby: the world and HUD of SceneParts, LobbyUIManager with its panels, and LobbyManager with its
    // ObjectPool and TutorialManager.
    public static class LobbyScene
    {
        public static void Build()
        {
            Managers.Build();
            Canvas canvas = SceneParts.MakeCanvas();
            SceneParts.BuildWorld(canvas);

            LobbyUIManager lum = SceneParts.Child<LobbyUIManager>(canvas, "LobbyUIManager");
            lum.tag = "LobbyUIManager";
            lum.resourcesOverUI = SceneParts.Child<OverUIPanel>(lum, "resourcesOverUI");
            lum.panel_arena = SceneParts.Child<ArenaPanel>(lum, "panel_arena");
            lum.panel_arena.panel_arenaresult = SceneParts.Child<ArenaResultPanel>(lum.panel_arena, "panel_arenaresult");
            lum.panel_arena.panel_arenaplayer = SceneParts.Child<ArenaPlayerPanel>(lum.panel_arena, "panel_arenaplayer");
            lum.panel_campaign = SceneParts.Child<CampaignPanel>(lum, "panel_campaign");
            lum.panel_campaign.panel_campaignresult = SceneParts.Child<CampaignResultPanel>(lum.panel_campaign, "panel_campaignresult");
            lum.panel_craft = SceneParts.Child<CraftPanel>(lum, "panel_craft");
            lum.panel_hire = SceneParts.Child<HirePanel>(lum, "panel_hire");
            lum.panel_unitinfo = SceneParts.Child<UnitInfoPanel>(lum, "panel_unitinfo");
            lum.panel_unitinfo.panel_upgradeitem = SceneParts.Child<UpgradeItemPanel>(lum.panel_unitinfo, "panel_upgradeitem");
            lum.panel_unitinfo.panel_useitemresult = SceneParts.Child<UseItemResultPanel>(lum.panel_unitinfo, "panel_useitemresult");
            lum.panel_unitinfo.panel_upgradeunit = SceneParts.Child<UpgradeUnitPanel>(lum.panel_unitinfo, "panel_upgradeunit");
            lum.panel_player = SceneParts.Child<PlayerPanel>(lum, "panel_player");
            lum.panel_setting = SceneParts.Child<SettingPanel>(lum, "panel_setting");
            lum.panel_shop = SceneParts.Child<ShopPanel>(lum, "panel_shop");
            lum.panel_shop.panel_packageresult = SceneParts.Child<PackageResultPanel>(lum.panel_shop, "panel_packageresult");
            lum.panel_stageinfo = SceneParts.Child<LobbyStageInfoPanel>(lum, "panel_stageinfo");
            lum.panel_chest = SceneParts.Child<ChestPanel>(lum, "panel_chest");
            lum.panel_chest.panel_rewardchestinfo = SceneParts.Child<RewardChestInfoPanel>(lum.panel_chest, "panel_rewardchestinfo");
            lum.panel_chest.panel_chestresult = SceneParts.Child<ChestResultPanel>(lum.panel_chest, "panel_chestresult");
            lum.panel_chest.panel_rest = SceneParts.Child<RestPanel>(lum.panel_chest, "panel_rest");
            lum.panel_message = SceneParts.Child<MessagePanel>(lum, "panel_message");
            lum.panel_inbox = SceneParts.Child<InboxPanel>(lum, "panel_inbox");
            lum.panel_inbox.panel_inboxresult = SceneParts.Child<ChestResultPanel>(lum.panel_inbox, "panel_inboxresult");
            lum.panel_buff = SceneParts.Child<BuffPanel>(lum, "panel_buff");

            LobbyManager lm = SceneParts.Make<LobbyManager>("LobbyManager", "LobbyManager");
            lm.gameObject.AddComponent<ObjectPool>();
            lm.gameObject.AddComponent<TutorialManager>();
            lm.sun = SceneParts.MakeSun();
        }
    }
}
