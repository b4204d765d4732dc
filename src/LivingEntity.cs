/*
 * LivingEntity is an Entity subclass with an empty constructor and an empty Awake.
 */
using UnityEngine;

namespace EllaLor
{
    public class LivingEntity : Entity
    {
        public LivingEntity()
        {
        }

        void Awake()
        {

        }

    }
}
