/*
 * Holds the state of one finger or of the mouse across frames, so listeners keep the same object
 * from start to end. UpdateTouch and UpdateMouse copy in the newest values. On an Ended or
 * Canceled phase they mark the touch ended, which raises onTouchEnded once.
 */
#region Packages 

using UnityEngine;
using System.Linq;
using System;

#endregion

namespace ValsaNex.InputControl
{
    public class InputTouch
    {
        // wrapper for touch so it exists passed its initial frame up the heirarchy
        // allows listeners to be deterministic to prevent inputInteractables from taking the touch.

        public event Action<InputTouch> onTouchUpdated = (a) => { };
        public event Action<InputTouch> onTouchEnded = (a) => { };

        public TouchPhase phase { get; private set; }
        public int fingerId { get; private set; }
        public Vector2 position { get; private set; }
        public Vector2 deltaPosition { get; private set; }
        public float deltaTime { get; private set; }
        /// <summary>
        /// Latched: once true it never goes back, which keeps TouchEnded from raising onTouchEnded
        /// twice.
        /// </summary>
        public bool ended { get; private set; }

        public void UpdateTouch(Touch t)
        {
            phase = t.phase;
            fingerId = t.fingerId;
            position = t.position;
            deltaPosition = t.deltaPosition;
            deltaTime = t.deltaTime;
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                TouchEnded();
            }
        }

        public void UpdateMouse(TouchPhase phase, Vector2 position, Vector2 deltaPosition)
        {
            // fingerId -1 marks the mouse touch, and InputTouchControl keeps it out of its
            // stale-finger cleanup.
            fingerId = -1;
            this.phase = phase;
            this.position = position;
            this.deltaPosition = deltaPosition;
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                TouchEnded();
            }
        }

        public void UpdateEvent()
        {
            onTouchUpdated(this);
        }
        public void UpdateEndEvent()
        {
            onTouchEnded(this);
            // Subscribers are dropped after this call, so a later TouchEnded reaches none of them.
            onTouchEnded = (a) => { };
        }

        public Vector2 GetWorldPosition()
        {
            return GetWorldPosition(null);
        }
        public Vector2 GetWorldPosition(Camera onCam)
        {
            if(onCam == null) { onCam = Camera.main; }
            Vector3 wp = position;
            // Setting z to the camera's distance puts the result on the z = 0 plane. For example,
            // with an unrotated camera at z = -10, z becomes 10.
            wp.z = -onCam.transform.position.z;

            return onCam.ScreenToWorldPoint(wp);
        }

        public void TouchEnded()
        {
            if (!ended)
            {
                ended = true;
                onTouchEnded(this);
            }
        }
    }
}
