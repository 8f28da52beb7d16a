/*
 * Mouse look with the cursor locked and hidden, accumulating yaw and pitch scaled by frame time.
 */
using UnityEngine;

public class RotateCamera : MonoBehaviour
{
    public float sensX;
    public float sensY;

    public Transform orientation;

    float xRotation;
    float yRotation;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked; //Hide the cursor while inside the scene
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        float mouseX = Input.GetAxisRaw("Mouse X") * Time.deltaTime * sensX;
        float mouseY = Input.GetAxisRaw("Mouse Y") * Time.deltaTime * sensY;

        yRotation += mouseX;
        xRotation -= mouseY;

        // Pitch is limited to straight up and straight down, so the view cannot flip over.
        xRotation = Mathf.Clamp(xRotation, -90f, 90f);

        transform.rotation = Quaternion.Euler(xRotation, yRotation, 0);
        // The orientation gets yaw only, so movement built from its axes stays horizontal.
        orientation.rotation = Quaternion.Euler(0, yRotation, 0);
    }
}
