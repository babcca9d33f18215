/*
 * Moves this object around a circle of radius offset centred on the world origin, advancing angle
 * x by angularSpeed per second.
 */
using UnityEngine;
using ValsaNex;

public class CameraMove : MonoBehaviour
{
    public float offset;
    public float angularSpeed;

    protected float x;

    void Update()
    {
        x += angularSpeed * Time.deltaTime;
        // Wraps x back below 360 so the angle does not grow without bound.
        if (x >= 360.0f) x -= 360.0f;
        Vector2 point = (Vector2.up * offset).RotateVector(x);
        // Assigning a Vector2 to the position sets z to zero.
        transform.position = point;
    }
}
