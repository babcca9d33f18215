/*
 * Adds nothing to Panel, so it only fades in and out through Panel's activation.
 */
using UnityEngine;

public class CreditsPanel : Panel
{
}
