/*
 * Fits the UI to narrow screens. On Awake it reads the screen size, and if the aspect is below
 * 1280:720 it sets the camera's orthographic size to the ratio of the two aspects. Wider screens
 * keep the existing size.
 */
using UnityEngine;

[RequireComponent(typeof(UICamera))]
public class UICameraAdjustor : MonoBehaviour
{

    float device_width = 0;
    float device_height = 0;

    float standard_width = 1280;
    float standard_height = 720;

    // Use this for initialization
    void Awake()
    {
        device_width = UnityEngine.Screen.width;
        device_height = UnityEngine.Screen.height;

        SetCameraSize();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void SetCameraSize()
    {
        float ui_camera_size = 0.0f;
        float standard_radio = standard_width / standard_height;
        float device_radio = device_width / device_height;
        if (device_radio < standard_radio)
        {
            // For 1024x768, 1.778 / 1.333 gives a size of about 1.33.
            ui_camera_size = standard_radio / device_radio; ;
            camera.orthographicSize = ui_camera_size;
        }

    }
}
