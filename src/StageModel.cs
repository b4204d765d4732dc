/*
 * Stage definition records and the range lookups that pick enemies, bosses and rooms for a stage.
 * StageModel's constructor fills the static fields but leaves the unit and boss range lists, their
 * max values and roomId unset. Those must be assigned before the lookups, which return null while
 * a list is null or empty. The range lookups take a roll from the caller and return a
 * StageUnitSet. The room lookup draws its own random index over all rooms of the stage's room
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    [System.Serializable]
    public class StageModel
    {

        public int stageId;

        public List<int> roomSetIds;
        public int thingSetId;
        public int unitSetId;
        public int boss;
        public int itemSetId;
        public int towerSetId;
        public int roomId;
        public string campaignId;
        public ArenaGrade arenaGrade;
        public int actId;
        public int prevStageId;
        public int nextStageId;
        public StageType stageType;

        public string stageName;
        public int unitCount;
        public int level;
        public StageTheme theme;
        public int time;
        public bool hasGift;

        public List<UnitRange> stageUnitRangeList;
        public int maxStageUnitRangeValue;

        public List<UnitRange> stageBossRangeList;
        public int maxStageBossRangeValue;


        public StageModel
        (
            // unique value
            int stageId,

            List<int> roomSetIds,
            int thingSetId,
            int unitSetId,
            int boss,
            int itemSetId,
            int towerSetId,

            string campaignId,
            // 0,1,2,3
            ArenaGrade arenaGrade,

            // 10~19
            int actId,
            // stageId 값, 0은 프롤로그의 전 단계가 없다는 말과 같음
            int prevStageId,
            // stageId 값
            int nextStageId,
            StageType stageType,

            string stageName,
            int unitCount,
            int level,
            StageTheme theme,
            int time,
            bool hasGift
        )
        {
            this.stageId = stageId;

            this.roomSetIds = roomSetIds;
            this.thingSetId = thingSetId;
            this.unitSetId = unitSetId;
            this.boss = boss;
            this.itemSetId = itemSetId;
            this.towerSetId = towerSetId;

            this.campaignId = campaignId;
            this.arenaGrade = arenaGrade;
            this.actId = actId;
            this.prevStageId = prevStageId;
            this.nextStageId = nextStageId;
            this.stageType = stageType;

            this.stageName = stageName;
            this.unitCount = unitCount;
            this.level = level;
            this.time = time;
            this.hasGift = hasGift;
            this.theme = theme;
        }

        /// <summary>
        /// Finds the first range with startValue &lt;= value &lt; endValue, so ranges are half-open
        /// and earlier entries win on overlap. With [0,60) at level 2 and [60,100) at level 3, a
        /// value of 60 picks the second range. A value in no range returns an empty unitId with
        /// level 1 rather than null. Frequency in the result is always 0.
        /// </summary>
        public StageUnitSet GetEnemyIdUsingRangeValue(int value)
        {
            if (stageUnitRangeList == null || stageUnitRangeList.Count == 0)
            {
                return null;
            }
            string responseEnemyId = string.Empty;
            int responseEnemyLevel = 1;



            for (int i = 0; i < stageUnitRangeList.Count; i++)
            {
                if (value >= stageUnitRangeList[i].startValue)
                {
                    if (value < stageUnitRangeList[i].endValue)
                    {
                        responseEnemyId = stageUnitRangeList[i].unitId;
                        responseEnemyLevel = stageUnitRangeList[i].unitLevel;
                        break;
                    }
                }
            }


            return new StageUnitSet(responseEnemyId, responseEnemyLevel, 0);
        }

        /// <summary>
        /// The same half-open, first-match lookup over stageBossRangeList, with the same empty-id,
        /// level-1 result on a miss.
        /// </summary>
        public StageUnitSet GetBossIdUsingRangeValue(int value)
        {
            if (stageBossRangeList == null || stageBossRangeList.Count == 0)
            {
                return null;
            }
            string responseBossId = string.Empty;
            int responseBossLevel = 1;



            for (int i = 0; i < stageBossRangeList.Count; i++)
            {
                if (value >= stageBossRangeList[i].startValue)
                {
                    if (value < stageBossRangeList[i].endValue)
                    {
                        responseBossId = stageBossRangeList[i].unitId;
                        responseBossLevel = stageBossRangeList[i].unitLevel;
                        break;
                    }
                }
            }

            return new StageUnitSet(responseBossId, responseBossLevel, 0);
        }


        /// <summary>
        /// Pools room ids from every room set, skipping set ids for which GetRoomSet returns null,
        /// then picks one uniformly. An id listed in two sets appears twice and is twice as likely.
        /// If no room is collected, indexing the empty list throws.
        /// </summary>
        public int GetRandomRoomIdFromRoomSets()
        {
            List<int> roomIdList = new List<int>();
            foreach (int roomSetId in roomSetIds)
            {
                RoomSetModel roomSet = RepositoryManager.Instance.GetRoomSet(roomSetId);
                if (roomSet != null)
                {
                    foreach (int roomId in roomSet.roomIdList)
                    {
                        roomIdList.Add(roomId);
                    }
                }
            }
            int randomIndex = UnityEngine.Random.Range(0, roomIdList.Count);
            return roomIdList[randomIndex];
        }
    }

    [System.Serializable]
    public class StageItemSet
    {
        public string itemId;
        public int itemLevel;
        public int frequency;
        public StageItemSet(string itemId, int itemLevel, int frequency)
        {
            this.itemId = itemId;
            this.itemLevel = itemLevel;
            this.frequency = frequency;
        }
    }

    /// <summary>
    /// The result type of the range lookups, which always set frequency to 0.
    /// </summary>
    [System.Serializable]
    public class StageUnitSet
    {
        public string unitId;
        public int unitLevel;
        public int frequency;
        public StageUnitSet(string unitId, int unitLevel, int frequency)
        {
            this.unitId = unitId;
            this.unitLevel = unitLevel;
            this.frequency = frequency;
        }
    }

    /// <summary>
    /// A value type, so copies taken from the range lists are independent. The lookups treat
    /// endValue as exclusive.
    /// </summary>
    [System.Serializable]
    public struct UnitRange
    {
        public string unitId;
        public int unitLevel;
        public int startValue;
        public int endValue;

        public UnitRange(string unitId, int unitLevel, int startValue, int endValue)
        {
            this.unitId = unitId;
            this.unitLevel = unitLevel;
            this.startValue = startValue;
            this.endValue = endValue;
        }
    }
}
