/*
 * Hides the agreement panel by deactivating its own object, with no other state change.
 */
using UnityEngine;

namespace EllaLor
{
    public class AgreePanel : MonoBehaviour
    {
        public void CloseAgreePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
