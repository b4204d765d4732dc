/*
 * Queues toast messages and plays them one by one on a single shared panel. AddToast enqueues and
 * starts the player coroutine only when none is running, and ShowToastCo shows each toast for its
 * seconds. When the queue runs dry, ShowToastCo hides the panel and clears the coroutine handle so
 * that the next AddToast starts it again.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EllaLor
{
    // Short messages shown one after another, each for its seconds, with an optional icon
    public class ToastPanel : MonoBehaviour
    {
        private class Toast
        {
            public string message;
            public float seconds;
            public string iconKey;
        }

        public GameObject wrapper_toast;
        public TextMeshProUGUI text_toast;
        public Image image_icon;

        private Queue<Toast> toastQueue = new Queue<Toast>();
        /// <summary>
        /// Null exactly when no toast coroutine is running; AddToast relies on this.
        /// </summary>
        private Coroutine toastCoroutine;

        public void AddToast(string message)
        {
            AddToast(message, ToastType.normal, 3f);
        }

        public void AddToast(string message, ToastType type, float seconds)
        {
            AddToast(message, seconds, type, null);
        }

        public void AddToast(string message, float seconds, ToastType type, string iconKey)
        {
            Toast toast = new Toast();
            toast.message = message;
            toast.seconds = seconds;
            toast.iconKey = iconKey;
            toastQueue.Enqueue(toast);

            if (toastCoroutine == null)
            {
                toastCoroutine = StartCoroutine(ShowToastCo());
            }
        }

        private IEnumerator ShowToastCo()
        {
            // A toast added while another is on screen joins the queue and is picked up by this
            // same loop.
            while (toastQueue.Count > 0)
            {
                Toast toast = toastQueue.Dequeue();
                text_toast.text = toast.message;
                if (string.IsNullOrEmpty(toast.iconKey))
                {
                    image_icon.gameObject.SetActive(false);
                }
                else
                {
                    image_icon.sprite = SpriteManager.Instance.GetSprite(toast.iconKey);
                    image_icon.gameObject.SetActive(true);
                }
                wrapper_toast.SetActive(true);
                // Toasts of 3 and 2 seconds keep the panel up 5 seconds in all.
                yield return new WaitForSeconds(toast.seconds);
            }

            wrapper_toast.SetActive(false);
            toastCoroutine = null;
        }

        public void Reset()
        {
            if (toastCoroutine != null)
            {
                StopCoroutine(toastCoroutine);
                // Cleared by hand, since a stopped coroutine never reaches the line that nulls it,
                // and AddToast would otherwise never start a new one.
                toastCoroutine = null;
            }
            toastQueue.Clear();
            wrapper_toast.SetActive(false);
        }
    }
}
