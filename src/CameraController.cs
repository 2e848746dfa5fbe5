/*
 * Shows the device camera feed on the plane's material and turns this object by the gyroscope each
 * frame. Start creates the default camera texture, assigns it to the material and only then plays
 * it, and OnDestroy stops that same texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    public WebCamTexture mCamera;
    public GameObject plane;
    // Start is called before the first frame update
    void Start()
    {
        WebCamDevice[] devices = WebCamTexture.devices;
        for (int i = 0; i < devices.Length; i++)
        {
            Debug.Log(devices[i].name);
        }
        Debug.Log("Script has been started");
        mCamera = new WebCamTexture();
        plane.GetComponent<Renderer>().material.mainTexture = mCamera;
        mCamera.Play();
        Input.compensateSensors = true;
        Input.gyro.enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The unbiased gyro rate has x and y negated and every axis doubled, and the result is
        // applied as a rotation in degrees each frame.
        transform.Rotate(-Input.gyro.rotationRateUnbiased.x * 2, -Input.gyro.rotationRateUnbiased.y * 2, Input.gyro.rotationRateUnbiased.z * 2);
    }

    void OnDestroy()
    {
        // Start must have run so that mCamera holds the texture created there.
        mCamera.Stop();
    }
}
