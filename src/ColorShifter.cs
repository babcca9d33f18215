/*
 * Tints every listed sprite with a colour blended between a and b by a wave value, and keeps each
 * sprite's own alpha. The wave's x starts at the object's x position divided by divideX.
 */
using System.Collections.Generic;
using UnityEngine;
using ValsaNex;

public class ColorShifter : MonoBehaviour
{
    public List<SpriteRenderer> sprites;

    public Color a;
    public Color b;
    public SinusValue wave;
    public float divideX;

    private void Awake()
    {
        wave.x = transform.position.x / divideX;
    }

    private void LateUpdate()
    {
        wave.Update(Time.deltaTime);
        // Maps a wave value in -1..1 to 0..1. For example, 0 gives t = 0.5.
        float t = (1.0f + wave.value) / 2.0f;
        Color col = Color.Lerp(a, b, t);
        for (int i = 0; i < sprites.Count; i++)
            sprites[i].color = col.WithA(sprites[i].color.a);
    }
}
