/*
 * Keeps the camera at its starting offset from the ball, moving it after each frame's updates.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject Ball;
    private Vector3 offset;

    public void Start()
    {
        offset = transform.position - Ball.transform.position;
    }

    public void LateUpdate()
    {
        transform.position = Ball.transform.position + offset;
    }
}
