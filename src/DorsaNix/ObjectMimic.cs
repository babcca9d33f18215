using UnityEngine;

namespace DorsaNix
{
    public class ObjectMimic : MonoBehaviour
    {
        public GameObject ObjectToMimic;
        public float Smoothing;

        [Header("Movement")]
        public bool MimicMovement;
        public follow MovementMode;

        [Header("Rotation")]
        public bool MimicRotation;
        public follow RotationMode;

        private Vector3 positionOffSet;
        private Quaternion rotationOffset;

        void Start()
        {
            // Captured once in world space, so the gap does not turn with the target. For example,
            // target at (5,0,0) and self at (2,0,0) gives (3,0,0), keeping this 3 units lower on
            // x.
            positionOffSet = ObjectToMimic.transform.position - transform.position;
            rotationOffset = Quaternion.Inverse(ObjectToMimic.transform.rotation) * transform.rotation;
        }

        void Update()
        {
            //This if-sentece check for what mode should be used
            if (MimicMovement)
            {
                //Then checks for what mode is being used for the following if sentence
                if (MovementMode == follow.instant)
                {
                    //So it combines the position of the objecttromimic with the own position
                    transform.position = ObjectToMimic.transform.position - positionOffSet;
                }
                else if (MovementMode == follow.smooth)
                {
                    // The blend factor is deltaTime times Smoothing. Smoothing 10 at 60 fps closes
                    // about 17% of the gap per frame. A factor of 1 or more snaps straight to the
                    // target.
                    transform.position = Vector3.Lerp(transform.position, ObjectToMimic.transform.position - positionOffSet, Time.deltaTime * Smoothing);
                }
            }

            if (MimicRotation)
            {
                if (RotationMode == follow.instant)
                {
                    // Applied as target rotation times the offset from Start, which gives back the
                    // starting rotation while the target has not turned.
                    transform.rotation = ObjectToMimic.transform.rotation * rotationOffset;
                }
                else if (RotationMode == follow.smooth)
                {
                    transform.rotation = Quaternion.Lerp(transform.rotation, ObjectToMimic.transform.rotation * rotationOffset, Time.deltaTime * Smoothing);
                }
            }
        }
    }
}
