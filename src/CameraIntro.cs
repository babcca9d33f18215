/*
 * Flies the camera from its scene pose to the pose of GameCamTransform each time the game state
 * becomes INTRO. Both poses are captured once in Awake, and Update eases position and rotation
 * along IntroCurve over Duration seconds.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
	public Transform GameCamTransform;

	public AnimationCurve IntroCurve;

	public float Duration;

	private Vector3 _originPos;

	private Quaternion _originRot;

	private Vector3 _gamePos;

	private Quaternion _gameRot;

	private float _timer;

	private float _progress;

	private void Awake()
	{
		this._originPos = base.transform.position;
		this._originRot = base.transform.rotation;
		this._gamePos = this.GameCamTransform.position;
		this._gameRot = this.GameCamTransform.rotation;
		// Starting the timer at Duration keeps Update idle until the INTRO state resets the timer
		// to zero.
		this._timer = this.Duration;
	}

	private void Start()
	{
		Singleton<GameStateManager>.Instance.StateChanged += this.GameStateChanged;
	}

	private void GameStateChanged(Gamestate newState)
	{
		if (newState == Gamestate.INTRO)
		{
			this._timer = 0f;
		}
	}

	private void Update()
	{
		if (this._timer < this.Duration)
		{
			this._timer += Time.deltaTime;
			if (this._timer < this.Duration)
			{
				// The curve maps elapsed fraction to blend amount; with Duration 3 and 1.5 s
				// elapsed, it is sampled at 0.5.
				this._progress = this.IntroCurve.Evaluate(this._timer / this.Duration);
				base.transform.position = Vector3.Lerp(this._originPos, this._gamePos, this._progress);
				base.transform.rotation = Quaternion.Lerp(this._originRot, this._gameRot, this._progress);
			}
			else
			{
				// The last frame sets the game pose exactly, so the intro ends on it even if the
				// curve does not reach 1.
				base.transform.position = this._gamePos;
				base.transform.rotation = this._gameRot;
			}
		}
	}
}
