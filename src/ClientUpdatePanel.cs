/*
 * Hides its own object and touches no lobby state, unlike the lobby panels.
 */
using UnityEngine;

namespace EllaLor
{
    public class ClientUpdatePanel : MonoBehaviour
    {
        public void CloseClientUpdatePanel()
        {
            gameObject.SetActive(false);
        }
    }
}
