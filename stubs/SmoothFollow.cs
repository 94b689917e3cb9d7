// Stand-in for the follow camera script, which is not on these machines: it keeps its camera
// distance behind the target and height above it, facing the target.
using System;
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10f;
    public float height = 5f;

    void LateUpdate()
    {
        float heading = target.eulerAngles.y * (float)Math.PI / 180;
        transform.position = target.position + new Vector3(-(float)Math.Sin(heading) * distance, height, -(float)Math.Cos(heading) * distance);
        transform.LookAt(target);
    }
}
