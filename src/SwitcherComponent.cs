/*
 * A switch thing whose state flips on each interaction, with its lever turned to 45 degrees about
 * x when on and -45 when off; InitSwitcher always starts it off.
 */
using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    public class SwitcherComponent : ThingComponent
    {
        public bool isOn;
        public Transform lever;

        public void InitSwitcher(RoomModel roomData, MapNode mapNode, ObjectProperty thingOp)
        {
            this.Init(roomData, mapNode, thingOp);
            SetSwitch(false);
        }

        /// <summary>
        /// Each interaction flips the switch.
        /// </summary>
        public void InteractSwitcher()
        {
            SetSwitch(!isOn);
        }

        private void SetSwitch(bool value)
        {
            // The flag and the lever pose are set together here so they cannot disagree.
            isOn = value;
            lever.localRotation = Quaternion.Euler(value ? 45f : -45f, 0f, 0f);
        }
    }
}
