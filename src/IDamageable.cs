/*
 * Contract for taking melee and magic damage with direction, knockback and source unit.
 */
using System.Linq;
using UnityEngine;

namespace EllaLor
{
    public interface IDamageable
    {
        void TakeDamage(int damage_melee, int damage_magic, Direction direction, bool isKnockBack, UnitThinker from);

    }
}
