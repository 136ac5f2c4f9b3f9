/*
 * Each frame turns the object so it faces along the main camera's rotation applied to direction,
 * using the camera's up axis.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {
    public Vector3 direction = Vector3.left;

    void Start() {
    }

    void Update(){
		transform.LookAt(transform.position + Camera.main.transform.rotation * direction, Camera.main.transform.rotation * Vector3.up);
    }
};
