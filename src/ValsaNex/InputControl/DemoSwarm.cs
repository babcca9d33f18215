/*
 * Listens to touches without consuming them and keeps the held touches in the order they started.
 * On every start or end it splits the followers into consecutive batches, one batch per touch.
 * When no touches remain, every follower's target is cleared, and followers keep heading for their
 * last position.
 */
#region Packages

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

#endregion

namespace ValsaNex.InputControl
{
    public class DemoSwarm : InputTouchListener
    {
        /// When a new touch happens, swarm follows there
        /// If that touch ends the swarm follows to next held touch

        public List<DemoFollower> followers;

        private List<InputTouch> touches;

        public override bool TouchStarted(InputTouch t)
        {
            if(touches == null)
            {
                touches = new List<InputTouch>();
            }
            if (!touches.Contains(t))
            {
                touches.Add(t);
            }
            UpdateSwarm();
            // Returning false leaves the touch free for lower-priority listeners.
            return false;
        }
        public override void TouchEnded(InputTouch t)
        {
            if (touches == null)
            {
                touches = new List<InputTouch>();
            }
            if (touches.Contains(t))
            {
                touches.Remove(t);
            }
            UpdateSwarm();
        }


        /// <summary>
        /// Update targets on swarm so they evenly split between all followers
        /// </summary>
        private void UpdateSwarm()
        { 
            if (touches.Count == 0)
            {
                // no touches, clear swarm
                for (int i = 0; i < followers.Count; i++)
                {
                    followers[i].targetTouch = null;
                }
            }
            else
            {
                // Example: 5 followers and 2 touches give batchSize 3, so followers 0 to 2 follow
                // the first touch and followers 3 and 4 follow the second.
                int batchSize = Mathf.CeilToInt((float)followers.Count / (float)touches.Count);
                int bpt = batchSize;

                int index = 0;
                for (int i = 0; i < followers.Count; i++)
                {
                    followers[i].targetTouch = touches[index];
                    bpt--;
                    if (bpt == 0)
                    {
                        bpt = batchSize;
                        // Clamping index keeps any leftover followers on the last touch instead of
                        // running past the list.
                        if(index < touches.Count - 1)
                        {
                            index++;
                        }
                    }
                }
            }
        }
    }
}
