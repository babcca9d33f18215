/*
 * Turns touches into press and hover events for an object with a Collider2D. A touch that starts
 * over the collider becomes currentTouch and starts the interaction. The interaction ends when
 * that touch leaves the collider, ends, or is cut off by a higher-priority listener. Any touch
 * moving over the collider raises hover, which TouchUpdated keeps alive by refreshing a two-tick
 * timeout that Update counts down.
 */
#region Packages 

using UnityEngine;
using System;

#endregion

namespace ValsaNex.InputControl
{
    public class InputInteractable : InputTouchListener
    {
        public bool interactive = true;
        /// <summary>
        /// Returned from TouchStarted and TouchUpdated on a hit. True tells InputTouchControl to
        /// keep lower-priority listeners from getting the touch.
        /// </summary>
        public bool consumes = true;
        public bool keepInteractHoverOff; // this will keep interaction be only a hover, and never register as an interactable interaction

        public event Action<InputTouch> onInteractStart = (a) => { };
        public event Action<InputTouch> onInteractEnd = (a) => { };
        public event Action<InputTouch> onInteractRelease = (a) => { }; // ends the interaction but doesn't cancel like touching out would

        public event Action<InputTouch> onHoverStart = (a) => { };
        public event Action<InputTouch> onHoverEnd = (a) => { };

        public Collider2D interactCollider { get; protected set; }

        public InputTouch currentTouch { get; protected set; }
        public bool interacting { get; protected set; }
        public bool hovering { get; protected set; }

        /// <summary>
        /// Ticks left before hover ends. It is set to 2 on each hit in TouchUpdated and counted
        /// down in Update, so hover ends once Update has run twice without a new hit.
        /// </summary>
        private int hoveringTimeout;

        private void Awake()
        {
            AwakeInteractable();
        }

        /// <summary>
        /// Overridable setup that also registers with InputTouchControl. An override that skips
        /// this base call leaves the object unregistered.
        /// </summary>
        protected virtual void AwakeInteractable()
        {
            interactCollider = gameObject.GetComponent<Collider2D>();
            AwakeTouchListener();
        }

        /// <summary>
        /// position is in screen pixels. Each active camera whose culling mask includes this
        /// object's layer turns it into a world point, and the first point inside the collider
        /// gives true.
        /// </summary>
        public bool CheckInteractableScreenHit(Vector2 position)
        {
            if (gameObject.activeSelf && interactCollider != null && interactive && enabled)
            {
                for (int i = 0; i < Camera.allCamerasCount; i++)
                {
                    Camera cam = Camera.allCameras[i];
                    if (cam.gameObject.activeSelf && cam.enabled && gameObject.IsInLayerMask(cam.cullingMask))
                    {
                        Vector2 wp = cam.ScreenToWorldPoint(position);
                        if (interactCollider.OverlapPoint(wp))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool CheckInteractableHit(Vector2 position)
        {
            if (gameObject.activeSelf && interactCollider != null && interactive && enabled)
            { return interactCollider.OverlapPoint(position); }
            return false;
        }

        public override bool TouchStarted(InputTouch t)
        {
            if (CheckInteractableScreenHit(t.position))
            {
                // Only the first touch becomes currentTouch. A second touch on the object is still
                // consumed but starts nothing.
                if (currentTouch == null)
                {
                    currentTouch = t;
                    InteractionStart();
                }
                return consumes;
            }
            return false;
        }

        protected virtual void InteractionStart()
        {
            interacting = true;
            if (!hovering)
            {
                hovering = true;
                onHoverStart(currentTouch);
            }
            onInteractStart(currentTouch);
        }

        public override bool TouchUpdated(InputTouch t)
        {
            bool hit = CheckInteractableScreenHit(t.position);

            // check if we're interacting with it
            if (t == currentTouch && !hit)
            {
                // When the interacting touch slides off the collider, hover ends. Unless
                // keepInteractHoverOff is set, the interaction also ends without the release
                // event.
                HoverInteractionEnd();
            }

            // allow it to take over the curret interaction
            // reserve existing interaction for touches that origenate in interactable
            if (hit)
            {
                if (!hovering && hoveringTimeout == 0)
                {
                    hovering = true;
                    onHoverStart(t);
                }
                hoveringTimeout = 2;
                return consumes;
            }
            return false;
        }

        protected virtual void HoverInteractionEnd()
        {
            onHoverEnd(currentTouch);
            if (!keepInteractHoverOff)
            {
                InteractionEnd();
            }
        }
        private void Update()
        {
            UpdateTouches();
        }
        protected void UpdateTouches()
        {
            if (hoveringTimeout > 0)
            {
                hoveringTimeout--;
                if (hoveringTimeout == 0 && hovering)
                {
                    hovering = false;
                    onHoverEnd(currentTouch);
                }
            }
        }

        public override void TouchEnded(InputTouch t)
        {
            // Only the interacting touch releases. InputTouchControl also calls this when a
            // higher-priority listener takes the touch, so that releases the interaction too.
            if (t == currentTouch)
            {
                if (interacting)
                {
                    InteractionRelease();
                }
            }
        }

        public virtual void InteractionRelease()
        {
            // currentTouch is saved first because InteractionEnd clears it. Release handlers
            // therefore already see interacting as false.
            InputTouch released = currentTouch;
            InteractionEnd();
            onInteractRelease(released);
        }

        protected virtual void InteractionEnd()
        {
            InputTouch ended = currentTouch;
            currentTouch = null;
            interacting = false;
            hovering = false;
            onInteractEnd(ended);
        }

        /// <summary>
        /// Does nothing when no interaction is running; otherwise it ends the interaction without
        /// the release event.
        /// </summary>
        public void ForceInteractionEnd()
        {
            if (interacting)
            {
                InteractionEnd();
            }
        }
    }
}
