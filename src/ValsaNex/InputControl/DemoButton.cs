/*
 * Tints the SpriteRenderer on the same object from the state of its InputInteractable. Every
 * interaction event recomputes a target color, and Update eases the current color toward it. Each
 * completed press moves to the next idle color in the list, wrapping around, so both components
 * and at least one colorIdle entry must exist by Awake.
 */
#region Packages

using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

#endregion

namespace ValsaNex.InputControl
{
    public class DemoButton : MonoBehaviour
    {
        public float colorSpeed;
        public List<Color> colorIdle;
        public Color colorHovering;
        public Color colorPressed;

        private InputInteractable interactable;
        private SpriteRenderer buttonRender;
        private Color targetColor;
        private int colorIdleIndex;

        private void Awake()
        {
            interactable = gameObject.GetComponent<InputInteractable>();
            interactable.onHoverStart += HoverStarted;
            interactable.onHoverEnd += HoverEnded;
            interactable.onInteractStart += InteractStart;
            interactable.onInteractRelease += InteractRelease;
            interactable.onInteractEnd += InteractEnd;
            buttonRender = gameObject.GetComponent<SpriteRenderer>();
            targetColor = colorIdle[0];
            buttonRender.color = targetColor;
        }

        private void HoverStarted(InputTouch obj)
        {
            UpdateTargetColor();
        }
        private void HoverEnded(InputTouch obj)
        {
            UpdateTargetColor();
        }
        private void InteractStart(InputTouch obj)
        {
            UpdateTargetColor();
        }
        private void InteractRelease(InputTouch obj)
        {
            // Example with three idle colors: index 2 becomes 3, which wraps back to 0.
            colorIdleIndex++;
            if (colorIdleIndex >= colorIdle.Count)
            {
                colorIdleIndex = 0;
            }
            UpdateTargetColor();
        }
        private void InteractEnd(InputTouch obj)
        {
            UpdateTargetColor();
        }

        private void UpdateTargetColor()
        {
            // Pressed wins over hovering, which wins over the current idle color.
            if (interactable.interacting)
            {
                targetColor = colorPressed;
            }
            else if (interactable.hovering)
            {
                targetColor = colorHovering;
            }
            else
            {
                targetColor = colorIdle[colorIdleIndex];
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Lerp moves the fraction colorSpeed * deltaTime of the remaining gap each frame. With
            // colorSpeed 5 at 60 fps it closes about 8% per frame, which gives an ease-out.
            buttonRender.color = Color.Lerp(buttonRender.color, targetColor, colorSpeed * Time.deltaTime);

        }
    }
}
