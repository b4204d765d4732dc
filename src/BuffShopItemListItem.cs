/*
 * Drives one row of the buff shop. InitBuffShopItemListItem fills the name, description,
 * durations, icon and price from a ShopItemModel and wires the two purchase buttons, and Start
 * then calls UpdateListItem once that setup has run. UpdateListItem reads the buff's expiry time
 * from PlayerManager and shows either an active countdown, handing the ticking to the
 * UpdateRemainTime coroutine, or the no-buff state. A purchase goes through SyncManager.BuyBuff,
 * either directly for currency or after a finished ad, and the BuffPanel's processing overlay is
 * shown first. When the countdown reaches zero, the coroutine resets the row and raises the
 * panel's buffStatusIsChanged flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;
using SimpleJSON;
using UnityEngine.Events;
using UnityEngine.Advertisements;

namespace EllaLor
{
    public class BuffShopItemListItem : MonoBehaviour
    {
        public Image image_icon;
        public Image image_iconbg;
        public TextMeshProUGUI text_name;
        public TextMeshProUGUI text_desc;
        public LanguageComponent lc_name;
        public LanguageComponent lc_desc;
        public TextMeshProUGUI text_duration;
        public TextMeshProUGUI text_duration2;
        public LanguageComponent lc_duration;
        public LanguageComponent lc_duration2;
        public TextMeshProUGUI text_remain;
        public LanguageComponent lc_remain;
        public Button button_buybycurrency;
        public Button button_buybyad;
        public Image image_buybycurrency;
        public Image image_buybyad;
        public TextMeshProUGUI text_currencyvalue;
        public Image image_currencytype;
        public Sprite sprite_gem;
        public Sprite sprite_coin;
        [SerializeField]
        private BuffPanel buffPanel;
        [SerializeField]
        private ShopItemModel shopItemData;
        public Color color_buyable;
        public Color color_disable;
        /// <summary>
        /// Set at the end of Init. Start skips UpdateListItem until then, so Init must run before
        /// Start for the row to show its buff state on the first frame.
        /// </summary>
        private bool initialized = false;
        public TextMeshProUGUI text_buycounter;
        public Image image_remain;
        public Color color_default;
        public Color color_activated;
        public Color color_iconbg;
        public GameObject effect_stripe;
        public Slider slider_time;
        /// <summary>
        /// Handle of the running countdown. UpdateListItem uses it to stop the old coroutine before
        /// starting a new one, so two timers never write the same text.
        /// </summary>
        private Coroutine timerCoroutine;

        public void InitBuffShopItemListItem(BuffPanel buffPanel, ShopItemModel shopItemData)
        {
            this.buffPanel = buffPanel;
            this.shopItemData = shopItemData;

            //외부변수 설정
            text_name.text = LanguageManager.Instance.GetTranslate("shopitem_" + shopItemData.shopItemId);
            lc_name.UpdateFontSize();
            lc_name.UpdateFontType();
            text_desc.text = LanguageManager.Instance.GetTranslate("shopitem_desc_" + shopItemData.shopItemId);
            lc_desc.UpdateFontSize();
            lc_desc.UpdateFontType();
            // shopItemValue is divided by 60 and followed by the translated minute label, so 1800
            // shows as 30 plus that label. The next line does the same for shopItemValue2.
            text_duration.text = (shopItemData.shopItemValue / 60).ToString() + LanguageManager.Instance.GetTranslate("ui_minute");
            text_duration2.text = (shopItemData.shopItemValue2 / 60).ToString() + LanguageManager.Instance.GetTranslate("ui_minute");
            lc_duration.UpdateFontSize();
            lc_duration.UpdateFontType();
            lc_duration2.UpdateFontSize();
            lc_duration2.UpdateFontType();
            image_icon.sprite = SpriteManager.Instance.GetSprite(shopItemData.icon);
            text_currencyvalue.text = string.Format("{0:n0}", shopItemData.currencyValue);
            // The price is compared with the player's balance in the matching currency. A balance
            // equal to the price counts as affordable and enables the button; otherwise the button
            // is greyed and the price turns red. These values are set only here, so they reflect
            // the balance at Init time.
            if (shopItemData.currencyType == ShopItemCurrencyType.gem)
            {
                image_currencytype.sprite = sprite_gem;
                button_buybycurrency.interactable = PlayerManager.Instance.totalGemValue >= shopItemData.currencyValue;
                image_buybycurrency.color = PlayerManager.Instance.totalGemValue >= shopItemData.currencyValue ? color_buyable : color_disable;
                text_currencyvalue.color = PlayerManager.Instance.totalGemValue >= shopItemData.currencyValue ? Color.white : Color.red;
            } else if (shopItemData.currencyType == ShopItemCurrencyType.coin)
            {
                image_currencytype.sprite = sprite_coin;
                button_buybycurrency.interactable = PlayerManager.Instance.coin >= shopItemData.currencyValue;
                image_buybycurrency.color = PlayerManager.Instance.coin >= shopItemData.currencyValue ? color_buyable : color_disable;
                text_currencyvalue.color = PlayerManager.Instance.coin >= shopItemData.currencyValue ? Color.white : Color.red;
            }
            // An unknown currency type hides the currency button and replaces the duration text
            // with shopItemValue2 / 60, shown without a unit.
            if (shopItemData.currencyType == ShopItemCurrencyType.unknown)
            {
                button_buybycurrency.gameObject.SetActive(false);
                text_duration.text = (shopItemData.shopItemValue2 / 60).ToString();
            }

            // button에 리스너 연결
            button_buybycurrency.onClick.AddListener(() =>
            {
                buffPanel.lm.lum.processingOverUI.ShowOverUIPanel(true);
                StartCoroutine(SyncManager.Instance.BuyBuff(shopItemData.shopItemId, false));
            });
            button_buybyad.onClick.AddListener(() =>
            {
                buffPanel.lm.lum.processingOverUI.ShowOverUIPanel(true);
                // The ad result arrives in GetBuffWithAdCallBack, which decides whether the buff
                // is bought.
                AdManager.Instance.ShowAd(new ShowOptions { resultCallback = GetBuffWithAdCallBack }, "getBuff");
            });
            initialized = true;
        }

        void Start()
        {
            
            if (initialized)
            {
                UpdateListItem();
            }
        }

        /// <summary>
        /// Only a finished ad buys the buff, passing true to mark it as ad-funded. A skipped or
        /// failed ad sends no purchase request and just takes the overlay down.
        /// </summary>
        void GetBuffWithAdCallBack(ShowResult result)
        {
            switch (result) {
                case ShowResult.Finished:
                {
                    Debug.Log(shopItemData.shopItemId);
                    StartCoroutine(SyncManager.Instance.BuyBuff(shopItemData.shopItemId, true));
                    break;
                }
                case ShowResult.Skipped:
                {
                    buffPanel.lm.lum.processingOverUI.ShowOverUIPanel(false);
                    break;
                }
                case ShowResult.Failed:
                {
                    buffPanel.lm.lum.processingOverUI.ShowOverUIPanel(false);
                    break;
                }
            }
        }

        public void UpdateListItem()
        {
            // The purchase counter is a debug label, visible only in dev mode when dev labels are
            // not hidden.
            text_buycounter.gameObject.SetActive(SyncManager.Instance.isDevMode && !SyncManager.Instance.isHideDevLabel);
            text_buycounter.text = "buy counter : " + PlayerManager.Instance.GetBuyCount(shopItemData.shopItemId);

            // 남은 시간이 1시간일 경우 1시간:1분, 그렇지 않을 경우 1분:1초 표시
            TimeSpan timeSpan = PlayerManager.Instance.GetBuffExpireTime(shopItemData.shopItemId).Subtract(DateTime.Now);
            // Subtracts the local clock from the expiry time. An expiry at or before now gives
            // zero or negative seconds and falls to the no-buff branch.
            if (timeSpan.TotalSeconds > 0)
            {
                // 구매한 아이템 버프 잔여시간
                // 남아있는 버프 아이템의 시간에 비례한 프로그래스바
                slider_time.maxValue = ((int)(timeSpan.TotalSeconds / 3600) + 1)*3600;
                // The maxValue above rounds the remaining time up to the next whole hour. For
                // example, 5400 s gives (1 + 1) * 3600 = 7200, so the bar starts at 75%; exactly
                // 3600 s also gives 7200.
                slider_time.value = (float)timeSpan.TotalSeconds;
                effect_stripe.SetActive(true);
                image_remain.color = color_activated;
                image_iconbg.color = color_activated;

                if (timeSpan.TotalHours > 1)
                {
                    text_remain.text = ((int)timeSpan.TotalHours).ToString() + LanguageManager.Instance.GetTranslate("ui_hour") + " " + timeSpan.Minutes.ToString() + LanguageManager.Instance.GetTranslate("ui_minute");
                }
                else
                {
                    text_remain.text = ((int)timeSpan.TotalMinutes).ToString() + LanguageManager.Instance.GetTranslate("ui_minute") + " " + timeSpan.Seconds.ToString() + LanguageManager.Instance.GetTranslate("ui_second");
                }
                TimeSpan t = TimeSpan.FromSeconds(timeSpan.TotalSeconds);
                // The text finally shown is total minutes and seconds, both zero-padded, so 5025 s
                // displays as 83:45.
                text_remain.text = string.Format("{0:D2}:{1:D2}", (int)t.TotalMinutes, t.Seconds);

                // Stops any earlier countdown first, so repeated UpdateListItem calls keep a
                // single timer.
                if (timerCoroutine != null)
                {
                    StopCoroutine(timerCoroutine);
                }
                timerCoroutine = StartCoroutine(UpdateRemainTime());
            }
            else
            {
                // With no active buff, maxValue is set to 1 so a value of 0 draws an empty bar,
                // and the colors return to their idle values.
                slider_time.maxValue = 1;
                slider_time.value = 0;
                effect_stripe.SetActive(false);
                text_remain.text = LanguageManager.Instance.GetTranslate("ui_nobuff");
                image_remain.color = color_default;
                image_iconbg.color = color_iconbg;
            }
            lc_remain.UpdateFontSize();
            lc_remain.UpdateFontType();

            // Ad availability is sampled each time UpdateListItem runs.
            button_buybyad.interactable = Advertisement.IsReady();
            image_buybyad.color = Advertisement.IsReady() ? color_buyable : color_disable;
        }

        /// <summary>
        /// Ticks once per second, recomputing the remaining time from PlayerManager on each tick,
        /// so a changed expiry is picked up on the next tick. remainSecond truncates, so 0.9 s left
        /// already ends the loop. maxValue is not changed inside the loop, so the bar drains from
        /// the scale set by UpdateListItem.
        /// </summary>
        IEnumerator UpdateRemainTime()
        {
            TimeSpan timeSpan = PlayerManager.Instance.GetBuffExpireTime(shopItemData.shopItemId).Subtract(DateTime.Now);
            int remainSecond = (int)timeSpan.TotalSeconds;
            effect_stripe.SetActive(true);
            while (remainSecond > 0)
            {
                if (timeSpan.TotalHours > 1)
                {
                    text_remain.text = ((int)timeSpan.TotalHours).ToString() + LanguageManager.Instance.GetTranslate("ui_hour") + " " + timeSpan.Minutes.ToString() + LanguageManager.Instance.GetTranslate("ui_minute");
                }
                else
                {
                    text_remain.text = ((int)timeSpan.TotalMinutes).ToString() + LanguageManager.Instance.GetTranslate("ui_minute") + " " + timeSpan.Seconds.ToString() + LanguageManager.Instance.GetTranslate("ui_second");
                }
                TimeSpan t = TimeSpan.FromSeconds(timeSpan.TotalSeconds);
                text_remain.text = string.Format("{0:D2}:{1:D2}", (int)t.TotalMinutes, t.Seconds);
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1f));
                timeSpan = PlayerManager.Instance.GetBuffExpireTime(shopItemData.shopItemId).Subtract(DateTime.Now);
                remainSecond = (int)timeSpan.TotalSeconds;
                slider_time.value = (float)timeSpan.TotalSeconds;
            }
            // After expiry the row is reset to the no-buff look, and the panel's
            // buffStatusIsChanged flag is set to signal the change.
            effect_stripe.SetActive(false);
            slider_time.maxValue = 1;
            slider_time.value = 0;
            this.buffPanel.buffStatusIsChanged = true;
            text_remain.text = LanguageManager.Instance.GetTranslate("ui_nobuff");
            image_remain.color = color_default;
            image_iconbg.color = color_iconbg;
            lc_remain.UpdateFontSize();
            lc_remain.UpdateFontType();
        }
    }
}
