/*
 * Asset pairing a pedestrian's idle sprite with its walking sprites.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pedestrians/Looks")]
public class PedestrianLooks : ScriptableObject
{
    public Sprite idleSprite;
    public List<Sprite> walkingSprites;
}
