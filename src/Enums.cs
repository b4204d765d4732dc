/*
 * Holds the game's shared enums plus two serializable structs, covering input, directions, map
 * cell codes, items, units, stages, scene states, chests, shop and arena. None of it has behavior;
 * a value means only what the code that stores or switches on it makes of it. Members without a
 * set value count up from zero in declaration order, so inserting one shifts every later value,
 * including any already saved as a number. Some enums instead start at 1 so zero has no name, some
 * use powers of two so members can be OR-ed into masks, and the three map enums use disjoint
 * ranges.
 */
using System;
using UnityEngine;

/// <summary>
/// Sits in the global namespace, outside EllaLor. [Serializable] lets Unity serialize it as a
/// field; nothing ties minValue to maxValue, so either order can be stored.
/// </summary>
[Serializable]
public struct RangedFloat
{
    public float minValue;
    public float maxValue;
}

namespace EllaLor
{
    public enum TouchInput
    {
        swipeup,
        swiperight,
        swipedown,
        swipeleft,
        tap,
        doubletap,
        longtap,
        attack,
        dash,
        jump,
        push,
        backdash,
        teleport,
        test
    }

    /// <summary>
    /// Starts at 1, so default(Direction) is 0, which is no member at all, not even none (10). The
    /// four straight directions are 1–4 and the diagonals 5–8.
    /// </summary>
    public enum Direction
    {
        up = 1,
        right = 2,
        down = 3,
        left = 4,
        upleft = 5,
        upright = 6,
        downleft = 7,
        downright = 8,
        random = 9,
        none = 10
    }

    /// <summary>
    /// With MapMaskType at 49–50 and MapObjectType at 51–66, these codes complete one span from 49
    /// to 73 with no overlap, so a single int shows which enum it belongs to.
    /// </summary>
    public enum MapTerrainType
    {
        hole = 67,
        grass = 68,
        dirt = 69,
        wall = 70,
        brick = 71,
        pebble = 72,
        rock = 73
    }

    public enum MapMaskType
    {
        on = 49,
        off = 50
    }

    /// <summary>
    /// rock and grass also appear in MapTerrainType with other numbers (56 vs 73, 60 vs 68), so
    /// converting between the two must go by name, not by value.
    /// </summary>
    public enum MapObjectType
    {
        unit = 51,
        water = 52,
        deco = 53,
        item = 54,
        tree = 55,
        rock = 56,
        pot = 57,
        chest = 58,
        trap = 59,
        grass = 60,
        portal = 61,
        shrine = 62,
        switcher = 63,
        blocker = 64,
        tower = 65,
        marker = 66
    }

    [Serializable]
    public struct MetaNode
    {
        public int terrainType;
        public int terrainHeight;
        public int walkHeight;
        public int flightHeight;
        public bool isPossiblePutUnit;
        public bool isPossiblePutUnitEntrance;
        public bool isStandable;
        public bool hasUnit;
    }

    public enum StageTheme
    {
        field,
        castle,
        tundra,
        desert,
        volcano,
        jungle,
        indoor,
        cave,
        jurassic
    }

    public enum StageLoadType
    {
        advance,
        retreat,
        court
    }

    /// <summary>
    /// backward is -1 and forward is +1 around current at 0, with lobby after them at 2.
    /// </summary>
    public enum StageProgressType
    {
        backward = -1,
        current,
        forward,
        lobby
    }

    public enum StageState
    {
        unclear,
        pause,
        clear,
        gameover
    }

    public enum StageResultType
    {
        clear,
        collapse,
        timeout,
        extermination,
        surrender
    }

    /// <summary>
    /// coin is pinned to 5, so 4 has no member and gem and relic follow as 6 and 7.
    /// </summary>
    public enum MaterialType
    {
        none,
        lumber,
        ore,
        plant,
        coin = 5,
        gem,
        relic
    }

    public enum ConsumableType
    {
        none,
        potion,
        scroll,
        book
    }

    public enum ScrollType
    {
        none,
        exp
    }

    /// <summary>
    /// Named values are 0 and powers of two (1, 2, 4, 32), so they can be OR-ed into a mask:
    /// equipment|material is 5. none, at 0, matches no bit.
    /// </summary>
    public enum ItemType
    {
        none,
        equipment,
        consumable,
        material = 4,
        blueprint = 32
    }

    /// <summary>
    /// Grades double from normal 1 to legend 16, so rare|unique is 12 and one bitwise AND tests
    /// each grade.
    /// </summary>
    public enum ItemQuality
    {
        none,
        normal,
        magic,
        rare = 4,
        unique = 8,
        legend = 16
    }

    public enum ItemSlotType
    {
        quick = 1,
        inventory,
        equipment,
        playquick
    }

    /// <summary>
    /// bodyarmor is implicitly 1 and boots is pinned to 2, then each member doubles up to shield at
    /// 32; bodyarmor|helm gives 17.
    /// </summary>
    public enum ArmorType
    {
        none,
        bodyarmor,
        boots = 2,
        gloves = 4,
        belt = 8,
        helm = 16,
        shield = 32
    }

    public enum WorkerType
    {
        miner,
        lumberjack
    }

    /// <summary>
    /// sword 1 and mace 2 are implicit, then each weapon doubles up to staff at 128, so all eight
    /// weapon bits fit in one byte; bow|crossbow is 96.
    /// </summary>
    public enum WeaponType
    {
        none,
        sword,
        mace,
        battleaxe = 4,
        spear = 8,
        polearm = 16,
        bow = 32,
        crossbow = 64,
        staff = 128
    }

    public enum GemType
    {
        purple,
        orange
    }

    public enum ToolType
    {
        none,
        axe,
        pickaxe,
        shovel = 4,
        hammer = 8
    }

    /// <summary>
    /// armor 1, weapon 2, accessory 4, tool 8; for example weapon|tool is 10.
    /// </summary>
    public enum EquipmentType
    {
        none,
        armor,
        weapon,
        accessory = 4,
        tool = 8
    }

    public enum AccessoryType
    {
        none,
        ring,
        amulet
    }

    /// <summary>
    /// none is 7, not 0, so default(SpellType) is heal. The spell_ members run from 8
    /// (spell_potion) to 19 (spell_shield).
    /// </summary>
    public enum SpellType
    {
        heal,
        fireball,
        bomb,
        shield,
        revive,
        exp,
        key,
        none,
        spell_potion,
        spell_summonbat,
        spell_bomb,
        spell_invincible,
        spell_arrowrain,
        spell_crossfire,
        spell_frenzy,
        spell_heal,
        spell_thornfloor,
        spell_tornado,
        spell_revive,
        spell_shield
    }

    /// <summary>
    /// Starts at deco = 1 and runs to tornado = 18; zero is no member.
    /// </summary>
    public enum ThingType
    {
        deco = 1,
        chest,
        water,
        tree,
        rock,
        pot,
        moob,
        trap,
        bomb,
        grass,
        portal,
        shrine,
        switcher,
        blocker,
        greenzone,
        marker,
        tombstone,
        tornado
    }
    public enum TrapType
    {
        thornfloor,
        arrowlauncher,
    }

    /// <summary>
    /// none is 0 and each camp is its own bit, 1 to 16, so several camps can share a mask:
    /// camp_a|camp_c is 5.
    /// </summary>
    public enum Camp
    {
        none = 0,
        camp_a = 1,
        camp_b = 2,
        camp_c = 4,
        camp_d = 8,
        camp_e = 16
    }

    public enum RoomState
    {
        explore,
        battle
    }

    /// <summary>
    /// Starts at 1; message = 7 is the same value the implicit count would give after info at 6.
    /// </summary>
    public enum ToastType
    {
        normal = 1,
        success,
        warning,
        danger,
        primary,
        info,
        message = 7
    }

    public enum UnitStatus
    {
        ready,
        active,
        dead,
        ghost
    }

    public enum AttackType
    {
        melee,
        missile,
        magic,
        explosion
    }

    public enum CampControl
    {
        player,
        ai
    }

    public enum UnitGrade
    {
        trainee = 1,
        normal,
        master,
        legend
    }

    public enum UnitTendency
    {
        defensive,
        offensive
    }

    public enum DamageType
    {
        physical,
        magic
    }

    public enum ControlState
    {
        advance,
        hold,
        retreat,
        gather
    }

    /// <summary>
    /// The spell_ names repeat SpellType names with other numbers: spell_heal is 23 here and 15
    /// there, so convert by name, not by casting.
    /// </summary>
    public enum UnitProp
    {
        none,
        life,
        defense,
        efficiency,
        damage_physical,
        damage_magic,
        damage_missile,
        rate_attack,
        rate_defense,
        rate_block,
        rate_critical,
        resist_fire,
        resist_cold,
        resist_lightning,
        resist_poison,
        resist_all,
        resist_magic,
        knockback,
        speed_attack,
        speed_efficiency,
        spell_arrowrain,
        spell_crossfire,
        spell_frenzy,
        spell_heal,
        spell_thornfloor,
        spell_tornado,
    }

    public enum SlotStatus
    {
        unlock,
        locked_level,
        locked_purchase
    }

    public enum UnitSlotType
    {
        unit,
        formation,
        occupied,
        empty,
        unlock,
        locked,
        placeholder,
        deck,
        list
    }

    public enum MoveType
    {
        normal,
        dash,
        jump,
        push,
        backdash,
        teleport
    }

    public enum Difficulty
    {
        normal,
        nightmare,
        hell
    }

    public enum SortType
    {
        datetime,
        level
    }

    public enum StageType
    {
        campaign,
        arena,
        decoration,
        fighting
    }

    public enum CameraAngleType
    {
        vertical,
        horizontal
    }

    /// <summary>
    /// SceneType and SceneStatus have the same three members with the same values 0–2, so a cast
    /// between them keeps the name.
    /// </summary>
    public enum SceneType
    {
        main,
        play,
        lobby
    }

    public enum SceneStatus
    {
        main,
        play,
        lobby
    }

    /// <summary>
    /// Shares many names with PlaySceneState, but the numbers part after player (5): PlaySceneState
    /// inserts pause at 6, so shop is 6 here and 7 there.
    /// </summary>
    public enum LobbySceneState
    {
        root,
        hire,
        craft,
        craft_result,
        stageinfo,
        player,
        shop,
        shop_buyresult,
        shop_giftresult,
        shop_packageresult,
        unitinfo,
        salvageresult,
        unitupgrade,
        itemupgrade,
        useitemresult,
        setting,
        setting_language,
        setting_contact,
        setting_credit,
        setting_camera,
        chest,
        chest_info,
        chest_rewardresult,
        chest_rest,
        arena,
        arena_player,
        arena_result,
        campaign,
        campaign_result,
        message,
        buff,
        inbox,
        inbox_giftresult
    }

    public enum PlaySceneState
    {
        root,
        hire,
        craft,
        craft_result,
        stageinfo,
        player,
        pause,
        shop,
        shop_buyresult,
        shop_giftresult,
        shop_chestresult,
        unitinfo,
        salvageresult,
        unitupgrade,
        itemupgrade,
        useitemresult,
        setting,
        setting_language,
        setting_contact,
        setting_credit,
        setting_tutorial,
        stageresult,
        chest,
        chest_info,
        chest_rewardresult,
        arena,
        arena_player
    }

    public enum UnitInfoPanelState
    {
        deck,
        unit,
        item
    }

    public enum ArenaPanelState
    {
        myleague,
        topplayer,
        battlelog
    }

    public enum ArenaBattleLogType
    {
        attack,
        defense
    }

    public enum CampaignPanelState
    {
        campaign,
        speedrun
    }

    /// <summary>
    /// none is 0 and arena_a through arena_s run 1 to 19.
    /// </summary>
    public enum ArenaGrade
    {
        none,
        arena_a,
        arena_b,
        arena_c,
        arena_d,
        arena_e,
        arena_f,
        arena_g,
        arena_h,
        arena_i,
        arena_j,
        arena_k,
        arena_l,
        arena_m,
        arena_n,
        arena_o,
        arena_p,
        arena_q,
        arena_r,
        arena_s
    }

    public enum ArenaMatchType
    {
        findmatch,
        requestmatch,
        revengematch
    }

    public enum CampaignType
    {
        idle,
        speedrun
    }

    /// <summary>
    /// Counts 0 to 4, unlike ItemQuality's 1, 2, 4, 8, 16, so rare is 2 here but 4 there; map
    /// between them by name.
    /// </summary>
    public enum ChestGrade
    {
        normal,
        magic,
        rare,
        unique,
        legend
    }

    public enum ChestStatus
    {
        waiting,
        opened,
        expired,
        deleted
    }

    public enum ChestType
    {
        reward,
        gift,
        battle
    }

    public enum ShopItemCurrencyType
    {
        none,
        gem,
        coin,
        cash
    }

    public enum ShopItemType
    {
        chest,
        gem,
        coin,
        material,
        consumable,
        buff,
        gift,
        package,
        unit
    }

    /// <summary>
    /// none is 0 and each tower kind doubles from domain 1 to wall 16, so kinds can be combined:
    /// spawn|attack is 6.
    /// </summary>
    public enum TowerType
    {
        none,
        domain,
        spawn,
        attack = 4,
        nexus = 8,
        wall = 16
    }

    public enum AttackTowerType
    {
        crossbow,
        cannon,
        magic
    }

    public enum UnitTurn
    {
        turnandmove = 1,
        turnthenmove
    }

    /// <summary>
    /// all is 0, so it is also the default value of any UnitType field.
    /// </summary>
    public enum UnitType
    {
        all,
        human,
        beast,
        monster,
        animal,
        etc,
        skeleton,
        goblin,
        giant,
        dinosaur,
        siege
    }

    public enum StyleType
    {
        haircolor,
        skincolor,
        clothcolor,
        hairstyle,
        mustachestyle,
        clothstyle,
        unitclass,
        unitType,
        startItem
    }

    public enum LanguageType
    {
        english,
        korean,
        japanese,
        russian,
        chinese
    }

    //logintype
    public enum LoginType
    {
        none,
        facebook,
        google
    }

    public enum PlayType
    {
        campaign,
        arena
    }

    public enum RewardType
    {
        exp,
        spoil
    }

    public enum ScoreType
    {
        kill,
        combo,
        item,
        shrine,
        destroy
    }

    public enum UnitInfoType
    {
        unit,
        rent,
        trait,
        battle,
        resist,
        emission,
        info
    }

    public enum ActionSignal
    {
        attack,
        dash,
        shield,
        fling
    }

    public enum ProjectileTriggerType
    {
        entity,
        terrain
    }

    public enum DockUnitListItemType
    {
        INFODOCK,
        PLAYDOCK
    }
}
