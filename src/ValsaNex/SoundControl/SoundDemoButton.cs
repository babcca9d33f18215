using UnityEngine;
using UnityEngine.UI;

namespace ValsaNex.SoundControl
{
	/// <summary>
	/// Temporary script to demo a Sound on a button click
	/// </summary>
	public class SoundDemoButton : MonoBehaviour
	{
		public Sound playSound;
		
		/// <summary>
		/// Called from UI events. playSound must be assigned or this throws.
		/// </summary>
		public void PlayMySound()
		{
			playSound.Play();
		}
	}
}
