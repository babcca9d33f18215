/*
 * Asset of first and last names. Each getter returns a uniformly random entry and requires its
 * list to be non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Pedestrians/NameCollection")]
public class PedestrianNameCollection : ScriptableObject
{
    public List<string> firstNames;
    public List<string> lastNames;

    public string GetFirstName() { return firstNames[Random.Range(0, firstNames.Count)]; }

    public string GetLastName() { return lastNames[Random.Range(0, lastNames.Count)]; }
}
