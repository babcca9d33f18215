using UnityEngine;

public class RotationLoop : MonoBehaviour
{
    //How fast is the rotation
    public float rotateSpeed;

    //The calculation of the rotation
    private float rotValue;

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so rotateSpeed is degrees per
        // second about z.
        rotValue = rotateSpeed * Time.deltaTime;
        transform.Rotate(0, 0, rotValue);
    }
}
