/*
 * Tab that filters the unit list by one unit type. A click asks UnitInfoPanel.MakeUnitList for
 * that type, but only while count is above zero, and SetButtonActive recolours the icon, name and
 * count together.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Engine;
using RengokuRaids;
using TMPro;
using Doozy.Engine.UI;
namespace EllaLor{
    public class UnitTypeTab : MonoBehaviour{
        //----------------------------
        // Reference variables.
        //----------------------------
        public UnitInfoPanel unitInfoPanel;
        public UnitType unitType;

        public Button button;

        public Image image_icon;
        public TextMeshProUGUI text_name;
        public TextMeshProUGUI text_count;

        //----------------------------
        // State variables.
        //----------------------------
        public int count;
        /// <summary>
        /// count is only read in this code; while it is zero or less, clicking the tab does
        /// nothing.
        /// </summary>
        public Color color_default;
        public Color color_active;
        //------------------------------
        // Nomal: Base methods.
        //------------------------------
        private void Awake(){
            //- Callback functions.
            button.onClick.AddListener(() => {
                if(count > 0){
                    // The second argument is always string.Empty when the list is built from a
                    // tab.
                    unitInfoPanel.MakeUnitList(unitType, string.Empty);
                }
            });
        }              
        //----------------------------
        // Nomal: Action methods.
        //----------------------------
        public void SetButtonActive(bool value){
            image_icon.color = value ? color_active : color_default;
            text_name.color = value ? color_active : color_default;
            text_count.color = value ? color_active : color_default;
        }
    }
}
