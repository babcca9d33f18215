using System.Text;
using UnityEngine;

/// <summary>
/// Plays the host's part for the city: what the game's Unity scene and assets hold for it.
/// </summary>
public static class CityBuilder
{
    /// <summary>Adds the city to the scene being built (called by SceneBuilder while the scene is loading).</summary>
    public static void Build(Transform gamePanel, Transform introPanel)
    {
    }

    /// <summary>Adds what the city shows to the start's `show` output.</summary>
    public static void Describe(StringBuilder output)
    {
    }
}
