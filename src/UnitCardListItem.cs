/*
 * Fills one card for a formation member. It looks up the player unit by the formation's unit id
 * and shows its name, its level as "Lv." plus the number, and the gained exp as "+ " plus the
 * amount (40 shows "+ 40"). The portrait is built from the unit's stored style, and the crown is
 * hidden on every call.
 */
using ApiData;
using EllaLor;
using Purchasing;
using Stores;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Formation = EllaLor.Formation;

namespace EllaLor
{
    public class UnitCardListItem : MonoBehaviour
    {
        public Image image_portrait;
        public Image image_unitclass;
        public Image image_crown;
        public Text text_name;
        public Text text_level;
        public Text text_exp;

        public void InitUnitCard(Formation formation, int exp)
        {
            UnitModel playerUnitData = RepositoryManager.Instance.GetPlayerUnitDataFromUnitId(formation.unitId);
            image_crown.gameObject.SetActive(false);
            text_name.text = playerUnitData.name.ToString();
            text_level.text = "Lv." + playerUnitData.unitMeta.level.ToString();
            text_exp.text = "+ " + exp.ToString();
            UnitStyle unitStyle = RepositoryManager.Instance.GetPlayerUnitStyle(playerUnitData.unitId);
            Sprite portrait = SpriteManager.Instance.GetPortrait(playerUnitData, unitStyle);
            image_portrait.sprite = portrait;
        }
    }
}
