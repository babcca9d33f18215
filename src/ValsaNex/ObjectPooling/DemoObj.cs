/*
 * Pooled demo object. It copies its velocity range, sprite and colour from a prefab, picks a
 * random velocity in that range each time it is created, and then moves in a straight line.
 */
using UnityEngine;

namespace ValsaNex.ObjectPooling
{
    public class DemoObj : PoolBehaviour
    {
        public SpriteRenderer spriteRender;

        public Vector2 velocityMin;
        public Vector2 velocityMax;

        private Vector2 velocity;

        public override void Copy(PoolBehaviour prefab)
        {
            base.Copy(prefab);
            // The cast throws InvalidCastException if the prefab is not a DemoObj.
            DemoObj dPrefab = (DemoObj)prefab;
            velocityMin = dPrefab.velocityMin;
            velocityMax = dPrefab.velocityMax;
            spriteRender.sprite = dPrefab.spriteRender.sprite;
            spriteRender.color = dPrefab.spriteRender.color;
        }

        public override void OnCreated()
        {
            // Each axis is drawn separately, e.g. min (-1, 2) and max (1, 4) give x in [-1, 1] and
            // y in [2, 4].
            velocity = new Vector2(Random.Range(velocityMin.x, velocityMax.x), Random.Range(velocityMin.y, velocityMax.y));
        }

        private void Update()
        {
            // Velocity is scaled by frame time, so it is in units per second; z is left unchanged.
            Vector3 pos = transform.position;
            pos.x += velocity.x * Time.deltaTime;
            pos.y += velocity.y * Time.deltaTime;
            transform.position = pos;
        }
    }
}
