/*
 * Singleton that turns Unity touches and, off mobile, the left mouse button into persistent
 * InputTouch objects and hands them to registered ITouchInput listeners by priority. Each Update
 * it drops null listeners, sorts them from low to high priority, then syncs Input.touches before
 * the mouse. Listeners are walked from the highest priority down. Once one returns true, listeners
 * of the same priority still get the call, while lower ones are skipped for a new touch and sent
 * TouchEnded for an updated one. A touch no listener claims raises the static onTouchStarted or
 * its own onTouchUpdated.
 */
#region Packages

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;


#endregion

namespace ValsaNex.InputControl
{
    public class InputTouchControl : Singleton<InputTouchControl>
    {
        /// <summary>
        /// Raised only for touches that no listener consumed in NewTouch.
        /// </summary>
        public static event Action<InputTouch> onTouchStarted = (a) => { };

        public List<InputTouch> touches;
        protected InputTouch mouseTouch;
        protected Vector3 lastMousePos;
        /// <summary>
        /// Set when the mouse touch ends, so the ended touch stays in touches for one more frame;
        /// the next MouseSyncUpdate removes it.
        /// </summary>
        protected bool removeMouse;

        protected List<ITouchInput> interfaces; // tracks all objects that want to listen to input

        protected override void Setup()
        {
            touches = new List<InputTouch>();
            if (interfaces == null) { interfaces = new List<ITouchInput>(); }
        }

        public static void RegisterTouchInterface(ITouchInput intf)
        {
            if (instance.interfaces == null) { instance.interfaces = new List<ITouchInput>(); }

            if (!instance.interfaces.Contains(intf))
            {
                instance.interfaces.Add(intf);
            }
        }
        public static void UnregisterTouchInterface(ITouchInput intf)
        {
            if (instance.interfaces == null) { instance.interfaces = new List<ITouchInput>(); }

            if (instance.interfaces.Contains(intf))
            {
                instance.interfaces.Remove(intf);
            }
        }

        private void Update()
        {
            TouchUpdate();
        }

        protected void TouchUpdate()
        {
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

            TouchSyncUpdate();
            MouseSyncUpdate();
        }

        protected void TouchSyncUpdate()
        {
            // collect all input and update touch list
            var inputTouches = Input.touches;
            for (int i = 0; i < inputTouches.Length; i++)
            {
                bool isNew = true;
                for (int k = 0; k < touches.Count; k++)
                {
                    // Unity's fingerId identifies the same finger across frames, so it links each
                    // reported touch to its stored InputTouch.
                    if (touches[k].fingerId == inputTouches[i].fingerId)
                    {
                        isNew = false;
                        touches[k].UpdateTouch(inputTouches[i]);
                        UpdateTouch(touches[k]);

                        // An ended touch stays in touches until Unity stops reporting its
                        // fingerId, and the loop below then removes it.
                        if (inputTouches[i].phase == TouchPhase.Ended || inputTouches[i].phase == TouchPhase.Canceled)
                        {
                            EndTouch(touches[k]);
                        }

                        break;
                    }
                }

                if (isNew)
                {
                    InputTouch newTouch = new InputTouch();
                    newTouch.UpdateTouch(inputTouches[i]);
                    touches.Add(newTouch);

                    // A new touch gets only TouchStarted this frame; updates begin on the next
                    // one.
                    NewTouch(newTouch);
                }
            }

            // check if touch is no longer being fed from unity
            for (int i = 0; i < touches.Count; i++)
            {
                // Any stored touch whose fingerId Unity no longer reports is marked ended and
                // removed. Only its own onTouchEnded fires here; listeners are not called.
                bool hit = false;
                for (int k = 0; k < inputTouches.Length; k++)
                {
                    if (touches[i].fingerId == inputTouches[k].fingerId)
                    {
                        hit = true;
                        break;
                    }
                }
                if (touches[i].fingerId == -1) // don't clear out mouse positions
                {
                    hit = true;
                }

                if (!hit)
                {
                    touches[i].TouchEnded();
                    touches.RemoveAt(i);
                    i--;
                }
            }
        }

        protected void MouseSyncUpdate()
        {
            
            if (Application.isMobilePlatform) { return; } // true mobile platform doesn't treat touches as mouse input. dev builds do this

            if (mouseTouch != null)
            {
                if (removeMouse)
                {
                    ClearMouseTouch();
                }
                else
                {
                    var mouseDelta = Input.mousePosition - lastMousePos;
                    // No mouse movement since the last frame counts as Stationary, and any
                    // movement counts as Moved.
                    var newPhase = mouseDelta == Vector3.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                    this.mouseTouch.UpdateMouse(newPhase, Input.mousePosition, mouseDelta); // let's update this touch
                    UpdateTouch(this.mouseTouch); // let's update listeners
                    lastMousePos = Input.mousePosition;
                }
            }

            if (Input.GetMouseButtonDown(0)) // end and clear and mouse touches from previous frame and start a new one
            {
                EndMouseTouch();
                ClearMouseTouch();
                StartMouseTouch();
            }
            // If the button goes down and up in the same frame, the new touch starts and ends
            // within that frame and is cleared on the next one.
            if (Input.GetMouseButtonUp(0)) // end mouse touch
            {
                EndMouseTouch();
            }
        }
        protected void StartMouseTouch()
        {
            lastMousePos = Input.mousePosition;
            mouseTouch = new InputTouch();
            mouseTouch.UpdateMouse(TouchPhase.Began, Input.mousePosition, Vector2.zero);
            touches.Add(mouseTouch);

            NewTouch(mouseTouch);
        }
        protected void EndMouseTouch()
        {
            if (mouseTouch != null)
            {
                mouseTouch.UpdateMouse(TouchPhase.Ended, Input.mousePosition, Vector2.zero);
                EndTouch(mouseTouch);
                removeMouse = true;
            }
        }
        protected void ClearMouseTouch()
        {
            if (mouseTouch != null) { touches.Remove(mouseTouch); }
            mouseTouch = null;
            removeMouse = false;

        }

        protected void NewTouch(InputTouch touch)
        {
            // int.MinValue means nothing has consumed the touch yet, so every listener passes the
            // first check.
            int consume = int.MinValue;
            for (int i = interfaces.Count - 1; i >= 0; i--)
            {
                int pri = interfaces[i].GetInputPriority();
                // Example with priorities 10, 10 and 5: if the first 10 returns true, consume
                // becomes 10, the second 10 is still asked, and the 5 fails the check, which stops
                // the loop. A listener at int.MinValue that consumes leaves consume unchanged, so
                // the touch still goes global.
                if (pri >= consume)
                {

                    if (interfaces[i].TouchStarted(touch))
                    {
                        consume = pri;
                    }
                }
                else
                {
                    // break because the rest of listeners are lower priority, and we don't want to update them
                    break;
                }
            }

            // check if we should send the touch globaly
            if (consume == int.MinValue)
            {
                onTouchStarted(touch);
            }
        }

        protected void UpdateTouch(InputTouch touch)
        {
            int consume = int.MinValue;
            for (int i = interfaces.Count - 1; i >= 0; i--)
            {
                int pri = interfaces[i].GetInputPriority();
                if (pri >= consume)
                {
                    if (interfaces[i].TouchUpdated(touch))
                    {
                        consume = pri;
                    }
                }
                else
                {
                    // This repeats every frame the touch is claimed above them. An
                    // InputInteractable below therefore releases its interaction if this was its
                    // current touch.
                    interfaces[i].TouchEnded(touch); // let interactable know we're cutting it's input off
                }
            }
            // True only when consume is still int.MinValue, meaning no listener claimed the touch
            // this frame.
            if (int.MinValue >= consume)
            {
                touch.UpdateEvent();
            }
            else
            {
                // Once the touch is claimed, its onTouchEnded subscribers are notified and
                // dropped, and onTouchUpdated is not raised for this frame.
                touch.UpdateEndEvent(); // something is using the touch, so the global event has ended
            }
        }

        /// <summary>
        /// Sent to every listener regardless of priority or who consumed the touch. InputTouch
        /// ignores a second TouchEnded on a touch that has already ended.
        /// </summary>
        protected void EndTouch(InputTouch touch)
        {
            touch.TouchEnded();
            for (int i = interfaces.Count - 1; i >= 0; i--)
            {
                interfaces[i].TouchEnded(touch);
            }
        }
    }

    /// <summary>
    /// Base MonoBehaviour for touch listeners. It registers with InputTouchControl in Awake,
    /// unregisters in OnDestroy, and its default handlers consume nothing.
    /// </summary>
    public abstract class InputTouchListener : MonoBehaviour, ITouchInput
    {
        public int inputPriority;
        private void Awake()
        {
            AwakeTouchListener();
        }
        protected void AwakeTouchListener()
        {
            InputTouchControl.RegisterTouchInterface(this);
        }
        private void OnDestroy()
        {
            DestroyTouchListener();
        }
        protected void DestroyTouchListener()
        {
            InputTouchControl.UnregisterTouchInterface(this);
        }

        public int GetInputPriority()
        {
            return inputPriority;
        }

        public virtual bool TouchStarted(InputTouch t)
        {
            return false;
        }
        public virtual bool TouchUpdated(InputTouch t)
        {
            return false;
        }
        public virtual void TouchEnded(InputTouch t)
        {
        }
    }
}
