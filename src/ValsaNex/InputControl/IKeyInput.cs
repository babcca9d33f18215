/*
 * Contract for key handlers: an input priority, the KeyCodes they use, and down, update and up
 * checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValsaNex.InputControl
{
	public interface IKeyInput
	{
		int GetInputPriority();
		List<KeyCode> GetUsedKeys();
		bool KeyDown(KeyCode k);
		bool KeyUpdated(KeyCode k);
		bool KeyUp(KeyCode k);
	}
}
