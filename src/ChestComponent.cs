using UnityEngine;
using SYNONEX;

namespace EllaLor
{
    /// <summary>
    /// Initialised with ThingComponent.Init (RoomComponent.RenderRoom).
    /// </summary>
    public class ChestComponent : ThingComponent
    {
        /// <summary>
        /// Opening the chest puts what it holds on its cell, where the opener gathers it; an opened chest is empty.
        /// </summary>
        public void InteractChest()
        {
            ThingHelper.DropContents(this);
        }
    }
}
