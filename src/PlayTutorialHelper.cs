using UnityEngine;

namespace EllaLor
{
    // Highlights over parts of the play screen; PlayManager's tutorial steps switch them on
    public class PlayTutorialHelper : MonoBehaviour
    {
        public GameObject helper_autospawn;
        public GameObject helper_unitdock;
        public GameObject helper_playersp;
        public GameObject helper_currency;
        public GameObject helper_buff;

        public void Reset()
        {
            helper_autospawn.SetActive(false);
            helper_unitdock.SetActive(false);
            helper_playersp.SetActive(false);
            helper_currency.SetActive(false);
            helper_buff.SetActive(false);
        }
    }
}
