/*
 * Init sets the life bar's maximum and colour and hides the crown. After that, each part of the
 * bar is shown, hidden or updated independently through its own method. The message cloud hides
 * itself with a timer, and only one timer runs at a time.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // The world-space bar over a unit: life, shield, projectile capacity, a speech cloud, a finger and a crown
    public class HealthUI : MonoBehaviour
    {
        [Header("Life")]
        public Slider slider_life;
        public Image image_lifefill;
        public Image image_heart;

        [Header("Shield")]
        public GameObject wrapper_shield;
        public TextMeshProUGUI text_shield;

        [Header("Capacity")]
        public GameObject wrapper_capacity;
        public TextMeshProUGUI text_capacity;

        [Header("Message Cloud")]
        public GameObject wrapper_message;
        public TextMeshProUGUI text_message;
        /// <summary>
        /// The running hide timer, or null when no message is waiting to be hidden.
        /// </summary>
        public Coroutine messageCoroutine;

        [Header("Etc")]
        public GameObject finger;
        public GameObject crown;

        public void Init(int maxLife, Color barColor)
        {
            // Set this before UpdateHpSlider, because the slider clamps its value to its maximum.
            slider_life.maxValue = maxLife;
            image_lifefill.color = barColor;
            // Every unit starts without a crown, even when this object is reused.
            SetCrownActive(false);
        }

        public void UpdateHpSlider(int life)
        {
            slider_life.value = life;
        }

        public void SetLifeSliderActive(bool value)
        {
            slider_life.gameObject.SetActive(value);
        }

        public void SetHeartColor(Color color)
        {
            image_heart.color = color;
        }

        public void SetShieldActive(bool value)
        {
            wrapper_shield.SetActive(value);
        }

        public void UpdateShieldValue(int shield)
        {
            text_shield.text = shield.ToString();
        }

        public void SetCapacityActive(bool value)
        {
            wrapper_capacity.SetActive(value);
        }

        public void UpdateCapacityValue(int capacity)
        {
            text_capacity.text = capacity.ToString();
        }

        // Shows the message for the given seconds, or hides the cloud
        public void SetMessageCloudActive(bool active, string message, int seconds)
        {
            // Stopping the earlier timer keeps it from hiding a newer message too early.
            if (messageCoroutine != null)
            {
                StopCoroutine(messageCoroutine);
                messageCoroutine = null;
            }

            // The text is set even when hiding, so the cloud shows the latest message the next
            // time it appears.
            text_message.text = message;
            wrapper_message.SetActive(active);

            if (active)
            {
                // Whole seconds only. A new call before the time is up restarts the count.
                messageCoroutine = StartCoroutine(HideMessageCloud(seconds));
            }
        }

        private IEnumerator HideMessageCloud(int seconds)
        {
            yield return new WaitForSeconds(seconds);
            wrapper_message.SetActive(false);
            // Cleared so the next SetMessageCloudActive call does not try to stop a coroutine that
            // has already finished.
            messageCoroutine = null;
        }

        public void SetFingerActive(bool value)
        {
            finger.SetActive(value);
        }

        public void SetCrownActive(bool value)
        {
            crown.SetActive(value);
        }
    }
}
