/*
 * Fades the attached Renderer's material alpha from 1 to 0 over FadeDuration along FadeCurve,
 * keeping its RGB, and can then deactivate the object. StartEffect zeroes the timer and launches
 * the fade coroutine, StopEffect halts it, and ResetEffect puts alpha back to 1. Start must have
 * cached the Renderer before any of them run.
 */
using UnityEngine;
using System.Collections;

namespace DorsaNix
{
    //This script will make the attached game object slowly fade away
    //over the given time
    public class ObjectFadeAwayEffect : MonoBehaviour, IEffect
    {
        //How long the fade will take in seconds
        [Header("[SETTINGS]")]
        [Tooltip("How long it takes to fade to 0")]
        public float FadeDuration;
        
        [Tooltip("What curve the fade has")]
        public AnimationCurve FadeCurve;

        //If enabled will disable this gameobject when the fade is done
        [Tooltip("Disables the attached gameobject when the fade is done")]
        public bool DisableOnDone;

        private float _timer;
        private float _red, _green, _blue, _newAlpha;
        private Renderer _renderer;

        
        void Start()
        {
            _renderer = gameObject.GetComponent<Renderer>();
        }

        //The fade effect
        IEnumerator FadeAway()
        {
            while (_timer < FadeDuration)
            {
                _timer += Time.deltaTime;

                // FadeCurve turns normalized time into the lerp factor, so halfway through with a
                // linear curve the factor is 0.5 and alpha is 0.5.
                _newAlpha = Mathf.Lerp(1f, 0f, FadeCurve.Evaluate(_timer / FadeDuration));
                // RGB is reread on every step, so colour changes made elsewhere are kept and only
                // alpha is overwritten.
                _red = _renderer.material.color.r;
                _green = _renderer.material.color.g;
                _blue = _renderer.material.color.b;

                _renderer.material.color = new Color(_red, _green, _blue, _newAlpha);
                yield return new WaitForSeconds(0.01f);
            }

            if (DisableOnDone)
            {
                gameObject.SetActive(false);
            }
        }

        public void ResetEffect()
        {
            _red = _renderer.material.color.r;
            _green = _renderer.material.color.g;
            _blue = _renderer.material.color.b;
            _newAlpha = 1f;

            _renderer.material.color = new Color(_red, _green, _blue, _newAlpha);
        }

        public void StartEffect()
        {
            _timer = 0f;
            // A second call while a fade runs starts another coroutine, and both advance the
            // shared _timer.
            StartCoroutine(FadeAway());
        }

        public void StopEffect()
        {
            StopAllCoroutines();
        }
    }
}
