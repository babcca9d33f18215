/*
 * Contract for touch handlers with an input priority and start, update and end calls.
 */
namespace ValsaNex.InputControl
{
	public interface ITouchInput
	{
		int GetInputPriority();
		bool TouchStarted(InputTouch t);
		bool TouchUpdated(InputTouch t);
		void TouchEnded(InputTouch t);
	}
}
