/*
 * Tab button for the unit info panel. A click is handed to UnitInfoPanel.SelectTabButton, and the
 * tab's look changes only through SetTabActive, which switches both sprite and colour between
 * their default and active pairs.
 */
using UnityEngine;
using UnityEngine.UI;
namespace EllaLor{
    public class UnitInfoTabButton : MonoBehaviour{
        //----------------------------
        // Reference variables.
        //----------------------------
        public UnitInfoPanel panel_unitinfo;

        public Sprite sprite_default;
        public Sprite sprite_active;

        public Color color_default;  
        public Color color_active;

        public Button button;

        //----------------------------
        // State variables.
        //----------------------------
        public UnitInfoPanelState unitInfoPanelState;
        public Image image_tab;
        //----------------------------
        // Base methods.
        // ---------------------------
        private void Awake(){
            //- Callback functions.
            button.onClick.AddListener(() => {
                // The listener is added once in Awake, so button and panel_unitinfo must already
                // be assigned when the object wakes.
                panel_unitinfo.SelectTabButton(this);
            });
        }
        //----------------------------
        // Action methods.
        // ---------------------------
        public void SetTabActive(bool value){
            image_tab.sprite = value? sprite_active : sprite_default;
            image_tab.color = value? color_active : color_default;
        }
    }
}
