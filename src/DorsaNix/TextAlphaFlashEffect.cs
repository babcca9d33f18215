using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DorsaNix
{
    //Makes a text alpha flaseh
    public class TextAlphaFlashEffect : Effect
    {
        //Should the effect resume when timescale is 0
        public bool IgnoreTimescale;

        //How long it takes to do the fading
        public float FadeDuration;

        //How long the effect should be pasued
        public float FadePause;

        /// <summary>
        /// Assigned only in DelayedInit, so this stays null until about 0.1 s after Start.
        /// </summary>
        private Text _target;
        private Color _startColor;
        private Coroutine _currentRoutine;

        void Start()
        {
            //I know this is kinda hacky but unity wont let me call a method
            //on the same frame as the object is set active so
            Invoke("DelayedInit", 0.1f);
        }

        private void DelayedInit()
        {
            _target = GetComponent<Text>();
            _startColor = _target.color;

            if (PlayOnEnable)
            {
                DoFade();
            }
        }

        void OnEnable()
        {
            // The first enable comes before DelayedInit, which starts the fade itself.
            if (PlayOnEnable && _target != null)
            {
                DoFade();
            }
        }

        void DoFade()
        {
            // The handle is kept so StopEffect can stop the running cycle. Each repeat replaces it
            // with the newest coroutine.
            _currentRoutine = StartCoroutine(FadeText());
        }


        /// <summary>
        /// One cycle fades to alpha 0 over half of FadeDuration, then back to 1 over the other
        /// half. For example, FadeDuration 2 gives 1 s out and 1 s in. Unless OneShot is set, it
        /// waits FadePause and starts a fresh cycle.
        /// </summary>
        IEnumerator FadeText()
        {
            // The third argument makes the tween use the same clock as the waits below.
            _target.CrossFadeAlpha(0f, FadeDuration / 2, IgnoreTimescale);
            if (IgnoreTimescale)
            {
                yield return new WaitForSecondsRealtime(FadeDuration / 2);
            }
            else
            {
                yield return new WaitForSeconds(FadeDuration / 2);
            }

            _target.CrossFadeAlpha(1f, FadeDuration / 2, IgnoreTimescale);
            if (IgnoreTimescale)
            {
                yield return new WaitForSecondsRealtime(FadeDuration / 2);
            }
            else
            {
                yield return new WaitForSeconds(FadeDuration / 2);
            }

            if (!OneShot)
            {
                if (IgnoreTimescale)
                {
                    yield return new WaitForSecondsRealtime(FadePause);
                }
                else
                {
                    yield return new WaitForSeconds(FadePause);
                }

                DoFade();
            }
        }

        public override void StartEffect()
        {
            DoFade();
        }

        public override void StopEffect()
        {
            if (_currentRoutine != null)
            {
                StopCoroutine(_currentRoutine);
            }
        }

        public override void ResetEffect()
        {
            // Restores the renderer alpha that the fade changes and the colour read in DelayedInit.
            _target.CrossFadeAlpha(1f, 0f, true);
            _target.color = _startColor;
        }
    }
}
