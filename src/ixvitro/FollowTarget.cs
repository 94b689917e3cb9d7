/*
 * Keeps this object facing target around the vertical axis only, optionally refreshing the target
 * by tag and snapping to its position plus offset each late frame.
 */
using UnityEngine;

namespace ixvitro
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public bool findByTag;
        public string tagTarget;

        public Vector3 offset = new Vector3(1f, 1f, 1f);
        public bool _FollowTarget;

        public float PosZ;
        // Use this for initialization
        void Start()
        {

        }

        void LateUpdate()
        {
            transform.LookAt(target);
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            // The tag lookup comes after LookAt, so a newly found target is faced from the next
            // frame.
            if (findByTag)
            {
                target = GameObject.FindWithTag(tagTarget).transform;
            }

            if (_FollowTarget)
            {
                transform.position = target.position + offset;
            }
        }
    }
}
