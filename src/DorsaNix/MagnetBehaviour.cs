/*
 * Each frame pushes this object's Rigidbody toward Magnet, with a push that grows with distance
 * and is scaled by Force and smoothed frame time.
 */
using UnityEngine;

namespace DorsaNix
{
    [RequireComponent(typeof(Rigidbody))]
    public class MagnetBehaviour : MonoBehaviour
    {
        public GameObject Magnet;
        public float Force;

        private Rigidbody RB;

        void Awake()
        {
            RB = GetComponent<Rigidbody>();
        }

        void Update()
        {
            RB.AddForce( (Magnet.transform.position - transform.position) * Force * Time.smoothDeltaTime);
        }
    }
}
