using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Initialised with ThingComponent.Init (RoomComponent.RenderRoom).
    /// </summary>
    public class ChestComponent : ThingComponent
    {
        public void InteractChest()
        {
            throw new System.NotImplementedException("issue 6");
        }
    }
}
