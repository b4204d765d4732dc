/*
 * Init sets the text and its colours, then a coroutine moves the text upward from a fixed start
 * point and destroys the object when the time runs out.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace EllaLor
{
    // A floating text ("-12", "Miss", "+3 Coin") that rises from above its target and disappears
    public class CanvasHud : MonoBehaviour
    {
        public TextMeshProUGUI text_message;
        public float duration = 1f;
        public float riseHeight = 0.5f;

        public void Init(Transform target, string message, Vector3 localOffset, Color fontColor, Color outlineColor)
        {
            text_message.text = message;
            text_message.color = fontColor;
            text_message.outlineColor = outlineColor;

            // The start point is read once, so the text does not follow a target that moves
            // afterwards, and the offset is added unrotated in world space.
            StartCoroutine(Float(target.position + localOffset));
        }

        private IEnumerator Float(Vector3 startPosition)
        {
            float time = 0;
            while (time < duration)
            {
                // The rise is linear: with duration 1 and riseHeight 0.5, the text sits 0.25 above
                // the start at time 0.5. With duration 0 the loop never runs and the object is
                // destroyed at once.
                transform.position = startPosition + Vector3.up * riseHeight * (time / duration);
                time += Time.deltaTime;
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
