/*
 * Types text into a UI Text one character per frame through a coroutine on this singleton.
 * Additive mode keeps the existing text and adds a newline first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextPrintService : Singleton<TextPrintService>
{
	public void PrintText(Text target, string text, bool additive = false)
    {
		StartCoroutine(PrintTextRoutine(target, text, additive));
	}

	private IEnumerator PrintTextRoutine(Text target, string text, bool additive)
    {
		char[] characters = text.ToCharArray();
		string print;
		if (additive)
        {
			print = target.text + "\n";
        }
        else
        {
			print = string.Empty;
        }

		for (int i = 0; i < characters.Length; i++)
        {
			print += characters[i];
			target.text = print;
			// Yielding null waits one frame, so a 30-character string takes 30 frames.
			yield return null;
		}
    }
}
