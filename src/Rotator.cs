/*
 * Spins the object every frame at a fixed rate per axis, independent of frame rate.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public void Update()
    {
        transform.Rotate(new Vector3(15, 30, 45) * Time.deltaTime);
    }
}
