/*
 * Sets a unit's look once through Setup, then plays short face and death effects. Setup tints
 * renderer lists using RepositoryManager colour keys, shows one model per style list by index,
 * shows only the equipment models whose GameObject name matches an equipped item id, tints camp
 * renderers using the camp's enum name as the key, and resets the face and dead ring. DamageEffect
 * runs one coroutine at a time, tracked in damageEffectCoroutine, that shows the hurt face for
 * damageEffectDuration seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EllaLor
{
    // The look of a unit: style colours and models, equipped item models, camp colour, its face and effects
    public class UnitFace : MonoBehaviour
    {
        [Header("Style")]
        public List<Renderer> hairRenderers = new List<Renderer>();
        public List<Renderer> skinRenderers = new List<Renderer>();
        public List<Renderer> clothRenderers = new List<Renderer>();
        public List<GameObject> hairStyles = new List<GameObject>();        // index = HumanUnitStyle.hairStyle
        public List<GameObject> mustacheStyles = new List<GameObject>();
        public List<GameObject> clothStyles = new List<GameObject>();

        [Header("Equipment")]
        public List<GameObject> equipmentModels = new List<GameObject>();   // named after item ids

        [Header("Camp")]
        public List<Renderer> campRenderers = new List<Renderer>();

        [Header("Face")]
        public GameObject face_normal;
        public GameObject face_damage;
        public float damageEffectDuration = 0.3f;
        /// <summary>
        /// Holds the running hurt-face coroutine so that a new hit can stop it; it is set back to
        /// null when the coroutine ends.
        /// </summary>
        private Coroutine damageEffectCoroutine;

        [Header("Effect")]
        public GameObject deadRing;
        public GameObject deathEffectPrefab;
        [System.NonSerialized] public Transform shieldSpell;               // the shield spell shown on the unit, set by UnitThinker

        public void Setup(UnitModel unitData, UnitStyle unitStyle, List<EquipmentSlot> equipmentSlots, Camp camp)
        {
            if (unitStyle != null)
            {
                SetColor(hairRenderers, unitStyle.hairColor);
                SetColor(skinRenderers, unitStyle.skinColor);

                // Only a HumanUnitStyle carries a cloth colour and model numbers; a plain
                // UnitStyle leaves the cloth renderers and style models as they are.
                HumanUnitStyle humanUnitStyle = unitStyle as HumanUnitStyle;
                if (humanUnitStyle != null)
                {
                    SetColor(clothRenderers, humanUnitStyle.clothColor);
                    SetStyleActive(hairStyles, humanUnitStyle.hairStyle);
                    SetStyleActive(mustacheStyles, humanUnitStyle.mustacheStyle);
                    SetStyleActive(clothStyles, humanUnitStyle.clothStyle);
                }
            }

            List<string> itemIds = new List<string>();
            foreach (EquipmentSlot equipmentSlot in equipmentSlots)
            {
                if (equipmentSlot.itemData != null)
                {
                    itemIds.Add(equipmentSlot.itemData.itemId);
                }
            }
            // Matching is by exact GameObject name, so an item with no model of that name shows
            // nothing; a slot with no itemData adds no id.
            foreach (GameObject equipmentModel in equipmentModels)
            {
                equipmentModel.SetActive(itemIds.Contains(equipmentModel.name));
            }

            // camp.ToString() is the colour key, so Camp.none looks up the key "none".
            SetColor(campRenderers, camp.ToString());

            SetDamageFace(false);
            SetDeadRingActive(false);
        }

        private void SetColor(List<Renderer> renderers, string colorKey)
        {
            // An empty list skips the repository lookup.
            if (renderers.Count == 0)
            {
                return;
            }
            Color color = RepositoryManager.Instance.GetColor(colorKey);
            foreach (Renderer r in renderers)
            {
                // Renderer.material gives each renderer its own material instance, so the tint
                // does not reach other objects that share the material.
                r.material.color = color;
            }
        }

        private void SetStyleActive(List<GameObject> styles, int style)
        {
            // Every model except the one at index style is hidden, so an index outside the list,
            // such as -1, hides them all.
            for (int i = 0; i < styles.Count; i++)
            {
                styles[i].SetActive(i == style);
            }
        }

        // The hurt face, for a moment
        public void DamageEffect()
        {
            // Stopping the earlier coroutine first keeps a single timer, so a second hit restarts
            // the full duration and no older timer restores the normal face early.
            if (damageEffectCoroutine != null)
            {
                StopCoroutine(damageEffectCoroutine);
            }
            damageEffectCoroutine = StartCoroutine(DamageEffectHelper());
        }

        private IEnumerator DamageEffectHelper()
        {
            SetDamageFace(true);
            yield return new WaitForSeconds(damageEffectDuration);
            SetDamageFace(false);
            damageEffectCoroutine = null;
        }

        private void SetDamageFace(bool value)
        {
            face_normal.SetActive(!value);
            face_damage.SetActive(value);
        }

        // The death effect, turned the way the last hit pushed the unit
        public void DeathEffect(Direction direction)
        {
            // Any direction other than right, down and left keeps 0 degrees; for example,
            // Direction.left turns the effect 270 degrees about the y axis.
            float angle = 0;
            if (direction == Direction.right)
            {
                angle = 90;
            }
            else if (direction == Direction.down)
            {
                angle = 180;
            }
            else if (direction == Direction.left)
            {
                angle = 270;
            }
            // The effect is spawned with no parent at the unit's position, so it is not destroyed
            // along with the unit.
            Instantiate(deathEffectPrefab, transform.position, Quaternion.Euler(0, angle, 0));
        }

        // The ring of a revived unit
        public void SetDeadRingActive(bool value)
        {
            deadRing.SetActive(value);
        }
    }
}
