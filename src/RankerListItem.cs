/*
 * Fills one leaderboard row from a ranked player, showing name, level, rank, arena points and a
 * formation rating letter. It colors the background for the top three ranks and wires the info and
 * battle buttons. Battle stays enabled only for another player whose last arena time, or creation
 * time when there is none, is over five minutes ago. That player must also have formations, and
 * the local player must be at least level 10.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EllaLor
{
    public class RankerListItem : MonoBehaviour
    {
        ArenaPanel arenaPanel;
        DDBPlayer arenaPlayer;

        public Button button_info;
        public Button button_battle;
        public Image image_info;
        public Image image_battle;

        public Text text_name;
        public TextMeshProUGUI text_level;
        public TextMeshProUGUI text_rank;
        public TextMeshProUGUI text_arenapoint;
        public TextMeshProUGUI text_teamrating;

        public Image image_rankbg;
        public Color color_first;
        public Color color_second;
        public Color color_third;
        public Color color_me;
        public Color color_disable;

        public Image image_bg;

        public void Init(ArenaPanel arenaPanel, DDBPlayer ranker, int rank)
        {
            this.arenaPanel = arenaPanel;
            this.arenaPlayer = ranker;
            text_name.text = ranker.Name;
            text_rank.text = rank.ToString();
            text_level.text = ranker.Level.ToString();
            text_arenapoint.text = ranker.ArenaPoint.ToString();
            text_teamrating.text = Stats.GetFormationRatingAlphabet(ranker.FormationRating);

            // Ranks 1 to 3 get their own color; any other rank hides the background image instead.
            if (rank == 1) image_rankbg.color = color_first;
            else if (rank == 2) image_rankbg.color = color_second;
            else if (rank == 3) image_rankbg.color = color_third;
            else image_rankbg.enabled = false;

            // Info shows the processing overlay, then runs the fetch coroutine on this item by
            // player id.
            button_info.onClick.AddListener(() => {
                arenaPanel.lm.lum.processingOverUI.ShowOverUIPanel(true);
                StartCoroutine(SyncManager.Instance.GetArenaPlayer(
                    arenaPlayer.PlayerId,
                    false));
            });

            button_battle.onClick.AddListener(() => {
                arenaPanel.DirectMatch(arenaPlayer.PlayerId);
            });

            // On the local player's own row, both buttons are disabled and greyed, and the row
            // background uses the "me" color.
            if (ranker.PlayerId.Equals(PlayerManager.Instance.playerData.PlayerId))
            {
                button_info.interactable = false;
                button_battle.interactable = false;
                image_bg.color = color_me;
                image_info.color = color_disable;
                image_battle.color = color_disable;
            }
            else
            {
                // DateTime.Parse throws if the chosen string is null or unparsable. For example, a
                // time six minutes before Now gives TotalMinutes 6 and enables battle, while four
                // minutes leaves it disabled.
                System.DateTime endDateTime = System.DateTime.Parse(ranker.LastArenaDateTime != null ? ranker.LastArenaDateTime : ranker.CreationDateTime);
                System.TimeSpan timeDiff = System.DateTime.Now.Subtract(endDateTime);

                button_battle.interactable = timeDiff.TotalMinutes > 5;
            }
            // These checks come after the branch above, so they can only turn battle off, never
            // back on.
            if (ranker.Formations == null)
                button_battle.interactable = false;

            if (PlayerManager.Instance.playerData.Level < 10)
                button_battle.interactable = false;
        }
    }
}
