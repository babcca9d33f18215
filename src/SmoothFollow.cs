using UnityEngine;

//Makes the object that holds this script follow the target smoothely, without any wiggling
public class SmoothFollow : MonoBehaviour
{
    // The target we are following
    public Transform Target;

    [Header("Closeup")] // The distance in the x-z plane to the target
    public float DistanceCloseup;

    // the height we want the camera to be above the target
    public float HeightCloseup;

    //How much the camera should lag by (the lower this and the two below, the less damp)
    public float HeightDampCloseup;

    public float RotationDampCloseup;

    [Header("Birdeye")] // The distance in the x-z plane to the target
    public float DistanceBirdeye;

    // the height we want the camera to be above the target
    public float HeightBirdeye;

    //How much the camera should lag by (the lower this and the two below, the less damp)
    public float HeightDampBirdeye;

    public float RotationDampBirdeye;

    private float _distance;
    private float _height;
    private float _heightDamp;
    private float _rotationDamp;

    /// <summary>
    /// Bird's-eye values are set before any state event arrives, so the camera has settings from
    /// the first frame.
    /// </summary>
    void Awake()
    {
        BirdEyeView();
    }

    void Start()
    {
        // Requires the GameStateManager singleton to exist by Start.
        Singleton<GameStateManager>.Instance.StateChanged += GameStateChanged;
    }

    /// <summary>
    /// States other than INTRO and GAME keep whichever view is current.
    /// </summary>
    void GameStateChanged(Gamestate newState)
    {
        if (newState == Gamestate.INTRO)
        {
            BirdEyeView();
        }
        else if (newState == Gamestate.GAME)
        {
            CloseUpView();
        }
    }

    public void BirdEyeView()
    {
        _distance = DistanceBirdeye;
        _height = HeightBirdeye;
        _heightDamp = HeightDampBirdeye;
        _rotationDamp = RotationDampBirdeye;
    }

    public void CloseUpView()
    {
        _distance = DistanceCloseup;
        _height = HeightCloseup;
        _heightDamp = HeightDampCloseup;
        _rotationDamp = RotationDampCloseup;
    }

    /// <summary>
    /// LateUpdate runs after the target has moved this frame, so the camera follows without lagging
    /// a frame behind.
    /// </summary>
    void LateUpdate()
    {
        // Early out if we don't have a target
        if (!Target)
        {
            return;
        }

        // Calculate the current rotation angles
        float wantedRotationAngle = Target.eulerAngles.y;
        float wantedHeight = Target.position.y + _height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(
                                               currentRotationAngle, wantedRotationAngle,
                                               _rotationDamp * Time.deltaTime
                                              );

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, _heightDamp * Time.deltaTime);

        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // Distance meters behind the target
        transform.position = Target.position;
        // Only the yaw is used, so the target's pitch and roll never tilt the offset. For a target
        // facing +z with distance 10, the camera sits 10 units behind on z.
        transform.position -= currentRotation * Vector3.forward * _distance;

        // Set the height of the camera
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        // Always look at the target
        transform.LookAt(Target);
    }
}
