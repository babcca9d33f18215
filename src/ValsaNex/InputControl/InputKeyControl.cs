/*
 * Each frame this singleton drops null key listeners, sorts them by priority from low to high, and
 * collects every key any listener uses. For each such key it then sends down, held and up events
 * from the highest-priority listener downward. A listener that uses the key and returns true stops
 * that event from reaching lower-priority listeners. InputKeyListener is the MonoBehaviour base
 * that registers on Awake and unregisters on OnDestroy.
 */
#region Packages

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

#endregion

namespace ValsaNex.InputControl
{
    public class InputKeyControl : Singleton<InputKeyControl>
    {
        protected List<IKeyInput> interfaces;
        protected Dictionary<KeyCode, int> registeredKeys;

        /// <summary>
        /// Rebuilt every frame in InputUpdate as the union of all listeners' used keys, without
        /// duplicates.
        /// </summary>
        protected List<KeyCode> allkeys;

        protected override void Setup()
        {
            if (interfaces == null) { interfaces = new List<IKeyInput>(); }
            if (registeredKeys == null) { registeredKeys = new Dictionary<KeyCode, int>(); }
            if (allkeys == null) { allkeys = new List<KeyCode>(); }
        }

        public static void RegisterKeyInterface(IKeyInput intf)
        {
            // The list is created here too, in case registration runs before Setup has.
            if (instance.interfaces == null) { instance.interfaces = new List<IKeyInput>(); }

            if (!instance.interfaces.Contains(intf))
            {
                instance.interfaces.Add(intf);
            }
        }
        public static void UnregisterKeyInterface(IKeyInput intf)
        {
            if (instance.interfaces == null) { instance.interfaces = new List<IKeyInput>(); }

            if (instance.interfaces.Contains(intf))
            {
                instance.interfaces.Remove(intf);
            }
        }

        private void Update()
        {
            InputUpdate();
        }

        protected void InputUpdate()
        {
            // With no list yet, there is nothing to dispatch.
            if (interfaces == null) { return; }
            // remove any null interactions
            for (int i = 0; i < interfaces.Count; i++)
            {
                if (interfaces[i] == null)
                {
                    interfaces.RemoveAt(i);
                    i--;
                }
            }

            // sort all interfaces by input priority
            interfaces.Sort((p1, p2) => p1.GetInputPriority().CompareTo(p2.GetInputPriority()));

            // get and cache which keys are in use so we can pass input through the layers
            allkeys = new List<KeyCode>();
            for (int i = 0; i < interfaces.Count; i++)
            {
                // check used keys first
                List<KeyCode> keys = interfaces[i].GetUsedKeys();
                for (int a = 0; a < keys.Count; a++)
                {
                    if (!allkeys.Contains(keys[a]))
                    {
                        allkeys.Add(keys[a]);
                    }
                }
            }

            // pass data through listeners, stop if we hit one that's want an event
            for (int k = 0; k < allkeys.Count; k++)
            {
                var key = allkeys[k];
                if (Input.GetKeyDown(key))
                {
                    // Example: listeners at priority 0 and 10 both use Space. If the one at 10
                    // returns true from KeyDown, the one at 0 never sees that KeyDown. Listeners
                    // with equal priority have no fixed order, because List.Sort is not stable.
                    for(int i = interfaces.Count - 1; i >=0; i--)
                    {
                        if (interfaces[i].GetUsedKeys().Contains(key) && interfaces[i].KeyDown(key))
                        {
                            break;
                        }
                    }
                }
                // GetKey is also true on the frame the key goes down, so KeyUpdated follows
                // KeyDown within that same frame.
                if (Input.GetKey(key))
                {
                    for (int i = interfaces.Count - 1; i >= 0; i--)
                    {
                        if (interfaces[i].GetUsedKeys().Contains(key) && interfaces[i].KeyUpdated(key))
                        {
                            break;
                        }
                    }
                }
                if (Input.GetKeyUp(key))
                {
                    for (int i = interfaces.Count - 1; i >= 0; i--)
                    {
                        if (interfaces[i].GetUsedKeys().Contains(key) && interfaces[i].KeyUp(key))
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    public abstract class InputKeyListener : MonoBehaviour, IKeyInput
    {
        public int inputPriority;
        /// <summary>
        /// Returned as is from GetUsedKeys and read every frame, so edits take effect on the next
        /// Update.
        /// </summary>
        public List<KeyCode> usedKeys;
        private void Awake()
        {
            AwakeKeyListener();
        }
        protected void AwakeKeyListener()
        {
            InputKeyControl.RegisterKeyInterface(this);
        }
        private void OnDestroy()
        {
            DestroyKeyListener();
        }
        protected void DestroyKeyListener()
        {
            InputKeyControl.UnregisterKeyInterface(this);
        }

        public int GetInputPriority()
        {
            return inputPriority;
        }
        public List<KeyCode> GetUsedKeys()
        {
            return usedKeys;
        }

        /// <summary>
        /// The defaults return false, so an unhandled key passes on to lower-priority listeners.
        /// </summary>
        public virtual bool KeyDown(KeyCode k)
        {
            return false;
        }
        public virtual bool KeyUpdated(KeyCode k)
        {
            return false;
        }
        public virtual bool KeyUp(KeyCode k)
        {
            return false;
        }
    }
}
