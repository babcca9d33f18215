using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex
{
    /// <summary>
    /// Several scale factors on one transform, multiplied with the scale it started with.
    /// </summary>
    public class MultiScale : MonoBehaviour
    {
        protected List<MultiScaleSize> sizes = new List<MultiScaleSize>();
        protected Vector3 baseScale;
        protected bool started;

        public MultiScaleSize AddNewScaleSize(float size)
        {
            MultiScaleSize scaleSize = new MultiScaleSize();
            scaleSize.size = size;
            sizes.Add(scaleSize);
            return scaleSize;
        }

        private void Start()
        {
            baseScale = transform.localScale;
            started = true;
        }

        /// <summary>
        /// Late, so sizes changed in this frame's Update show at once.
        /// </summary>
        private void LateUpdate()
        {
            if (!started)
            {
                return;
            }

            float size = 1f;

            for (int i = 0; i < sizes.Count; i++)
            {
                size *= sizes[i].size;
            }

            transform.localScale = baseScale * size;
        }
    }

    public class MultiScaleSize
    {
        public float size { get; set; }
    }
}
