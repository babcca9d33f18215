/*
 * Tracks one touch at a time and passes its world position to three virtual hooks: when it starts,
 * every frame while it is held, and when it ends. Awake subscribes to the static touch-started
 * event through InputAwake, and OnDestroy unsubscribes. A started touch is taken only when none is
 * held, and that touch's own end event releases it. Subclasses that override InputAwake or
 * InputUpdate must call the base version, or they lose the subscription or the per-frame
 * forwarding.
 */
using UnityEngine;

namespace ValsaNex.InputControl
{
    public class SingleTouchController : MonoBehaviour
    {
        public Camera inputCamera;

        protected InputTouch currentTouch;
        protected bool clickingDown = false;

        private void Awake()
        {
            InputAwake();
        }

        protected virtual void InputAwake()
        {
            // Subscribes to a static event on every Awake; OnDestroy unsubscribes.
            InputTouchControl.onTouchStarted += NewTouch;
        }

        private void OnDestroy()
        {
            InputTouchControl.onTouchStarted -= NewTouch;
        }

        /// <summary>
        /// While a touch is held, later touches are ignored, even after the first one ends, until
        /// they start again.
        /// </summary>
        protected virtual void NewTouch(InputTouch touch)
        {
            if (currentTouch == null)
            {
                currentTouch = touch;
                currentTouch.onTouchEnded += EndTouch;
                FirstInput(currentTouch.GetWorldPosition(inputCamera));
            }
        }

        protected virtual void EndTouch(InputTouch touch)
        {
            // Only the held touch ends input; ends of other touches reach here but do nothing.
            if (touch == currentTouch)
            {
                EndInput(currentTouch.GetWorldPosition(inputCamera));
                // Clearing this lets the next started touch be taken.
                currentTouch = null;
            }
        }

        private void Update()
        {
            InputUpdate();
        }

        protected virtual void InputUpdate()
        {
            TouchInputUpdate();
        }

        protected void TouchInputUpdate()
        {
            if (currentTouch != null)
            {
                InteractOnPosition(currentTouch.GetWorldPosition(inputCamera));
            }
        }

        protected virtual void FirstInput(Vector3 worldPos)
        { }

        protected virtual void EndInput(Vector3 worldPos)
        { }

        protected virtual void InteractOnPosition(Vector3 worldPos)
        { }
    }
}
