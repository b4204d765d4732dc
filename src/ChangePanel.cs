/*
 * Hides its own object. Unlike the lobby panels, it leaves the lobby state unchanged.
 */
using UnityEngine;

namespace EllaLor
{
    public class ChangePanel : MonoBehaviour
    {
        public void CloseChangePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
