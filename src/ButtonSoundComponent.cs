/*
 * Plays the sound named in buttonSound through SoundManager whenever the Button on the same
 * GameObject is clicked, with the listener registered once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    public class ButtonSoundComponent : MonoBehaviour
    {
        public string buttonSound = "pop";

        private void Awake()
        {
            // Without a Button, it logs an error and registers nothing.
            if (this.gameObject.GetComponent<UnityEngine.UI.Button>() == null)
            {
                Debug.LogError("this gameobject do not have button component : " + this.gameObject.name);
                return;
            }

            this.gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.Instance.Play(buttonSound);
            });
        }
    }
}
