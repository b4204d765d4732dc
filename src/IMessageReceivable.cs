/*
 * Contract for objects that accept a single integer message.
 */
using UnityEngine;

namespace EllaLor
{
    public interface IMessageReceivable
    {
        void ReceiveMessage(int value);
    }
}
