using System;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Event asset: Trigger raises onEventTrigger for every listener.
    /// </summary>
    public class GameEvent : ScriptableObject
    {
        public event Action onEventTrigger;

        public void Trigger()
        {
            onEventTrigger?.Invoke();
        }
    }
}
