using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DorsaNix
{
    //As name suggests this makes the attachedd text go through random colors
    public class TextColorRouletteEffect : Effect
    {
        //Should the effect resume when timescale is 0
        public bool IgnoreTimescale;

        //The text that the effect should be applied to
        public Text TextTarget;

        //How long the color change will take
        public float ChangeDuration;

        //What curve will the color change
        public AnimationCurve ChangeSmoothnes;

        private float _timer;
        private Color _startColor;
        private Color _currentColor;
        private Color _nextColor;
        private bool _doEffect;

        void Start()
        {
            _startColor = TextTarget.color;
            _currentColor = TextTarget.color;
            _nextColor = GetRandomColor();

            if (PlayOnEnable)
            {
                StartEffect();
            }
        }

        /// <summary>
        /// Each segment blends from _currentColor to _nextColor over ChangeDuration, with the curve
        /// sampled on timer / duration. On the last frame of a segment, the timer can step slightly
        /// past 1.
        /// </summary>
        void Update()
        {
            if (_doEffect)
            {
                if (_timer < ChangeDuration)
                {
                    _timer += IgnoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime;
                    TextTarget.color = Color.Lerp(_currentColor, _nextColor, ChangeSmoothnes.Evaluate
                                                      (
                                                          _timer / ChangeDuration
                                                      ));
                }
                else if (_timer >= ChangeDuration)
                {
                    _timer = 0f;
                    // The next segment starts from the colour actually shown, not from the old
                    // target, so the change carries on without a jump.
                    _currentColor = TextTarget.color;
                    _nextColor = GetRandomColor();
                }
            }
        }

        //Gets a random color
        Color GetRandomColor()
        {
            // Each channel is uniform in 0..1. Alpha is left at the constructor default of 1, so
            // the text turns fully opaque.
            return new Color(Random.value, Random.value, Random.value);
        }

        //Called to start the color roulette!
        public override void StartEffect()
        {
            _timer = 0f;
            _doEffect = true;
        }

        public override void StopEffect()
        {
            _doEffect = false;
        }

        public override void ResetEffect()
        {
            TextTarget.color = _startColor;
            // This also stops the roulette, so StartEffect must be called to run it again.
            _doEffect = false;
        }
    }
}
