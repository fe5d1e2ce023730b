/*
 * Orbits this object around target about the z axis at speed degrees per second.
 */
using UnityEngine;

public class TestCircular : MonoBehaviour
{
    public Transform target;
    public float speed;
    private void Start() {
        
    }

    private void Update() {
        transform.RotateAround(target.position, Vector3.forward, speed * Time.deltaTime);
    }
}
