/*
 * Animates and orders a pedestrian's sprite. Above the minimum walk speed it cycles walkingSprites
 * every walkFrameInterval seconds; otherwise it shows the idle sprite. The sprites arrive through
 * the identity callback, which also scales the body, and every frame the sprite is flipped by
 * horizontal direction and sorted by height.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class PedestrianVisuals : MonoBehaviour
{
    protected PedestrianMovement movement;
    protected SortingGroup sortGroup;

    public SpriteRenderer personRender;

    public float minimumWalkSpeed;

    public float walkFrameInterval; // experimental value: probably depends on the walk speed
    protected float walkFrameTimer;

    protected PedestrianLooks looks;

    protected int looksFrame;

    private void Awake()
    {
        movement = gameObject.GetComponent<PedestrianMovement>();
        sortGroup = gameObject.GetComponent<SortingGroup>();

        walkFrameTimer = walkFrameInterval;
        looksFrame = 0;

        PedestrianIdentity identity = gameObject.GetComponent<PedestrianIdentity>();
        if (identity != null)
        {
            identity.Register(OnIdentitySet);
        }
    }

    private void LateUpdate()
    {
        if (looks != null)
        {
            // Compares squared values, so no square root is needed.
            if (movement.body.velocity.sqrMagnitude > minimumWalkSpeed * minimumWalkSpeed)
            {
                walkFrameTimer -= Time.deltaTime;
                if (walkFrameTimer <= 0)
                {
                    walkFrameTimer += walkFrameInterval;
                    looksFrame++;
                    // Wraps back to the first walking frame after the last one.
                    if (looksFrame >= looks.walkingSprites.Count)
                    {
                        looksFrame = 0;
                    }
                }
                personRender.sprite = looks.walkingSprites[looksFrame];
            }
            else
            {
                personRender.sprite = looks.idleSprite;
            }
        }

        // Zero horizontal velocity counts as facing right.
        personRender.flipX = movement.body.velocity.x < 0;
        // Lower positions draw in front; the cast truncates toward zero, so y 3.7 gives order -3
        // and y -2.4 gives order 2.
        sortGroup.sortingOrder = -(int)transform.position.y;
    }

    protected void OnIdentitySet(PedestrianIdentity identity)
    {
        // Width changes half as much as height: size 0.8 gives a stretch of 0.9, and size 1.2
        // gives 1.1. The z scale is kept.
        float stretch = 1 - (1 - identity.size) / 2;
        float size = identity.size;

        looks = identity.looks;

        Vector3 scale = transform.localScale;
        scale.x = stretch;
        scale.y = size;
        transform.localScale = scale;
    }
}
