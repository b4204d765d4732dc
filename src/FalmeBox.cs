/*
 * Holds a per-object fire damage amount, which defaults to zero.
 */
using UnityEngine;

namespace EllaLor
{
    public class FalmeBox : MonoBehaviour
    {
        public int fireDamage = 0;
    }
}
