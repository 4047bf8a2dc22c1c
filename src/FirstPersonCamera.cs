/*
 * Each frame the Horizontal and Vertical input axes move the object a fixed step along its local X
 * and Z axes. Mouse movement adds to stored yaw and pitch angles, which are clamped and applied on
 * top of the rotation captured in Start. The axes field selects yaw and pitch together, yaw only
 * or pitch only, and starts as MouseXAndY. The public properties only expose the inspector values
 * and the current angles.
 */
using UnityEngine;

public class FirstPersonCamera : MonoBehaviour
{
    private enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }

    [SerializeField]
    private float m_turnSpeed = 50f;
    public float turnSpeed {get { return m_turnSpeed; }}

    [SerializeField]
    private float m_sensitivityX = 15f;
    public float sensitivityX {get { return m_sensitivityX; }}

    [SerializeField]
    private float m_sensitivityY = 15f;
    public float sensitivityY {get { return m_sensitivityY; }}

    [SerializeField]
    private float m_minimumX = -360F;
    public float minimumX {get { return m_minimumX; }}

    [SerializeField]
    private float m_maximumX = 360F;
    public float maximumX {get { return m_maximumX; }}

    [SerializeField]
    private float m_minimumY = 0f;
    public float minimumY {get { return m_minimumY; }}

    [SerializeField]
    private float m_maximumY = 54f;
    public float maximumY {get { return m_maximumY; }}

    [SerializeField]
    private float m_sensitivity = 0.01f;
    public float sensitivity {get { return m_sensitivity; }}

    [SerializeField]
    private float m_movementAmount = 0.5f;
    public float movementAmount {get{ return m_movementAmount; }}

    [SerializeField]
    private float m_rotationX = 0F;
    public float rotationX {get { return m_rotationX; }}

    [SerializeField]
    private float m_rotationY = 0F;
    public float rotationY {get { return m_rotationY; }}

    private RotationAxes axes = RotationAxes.MouseXAndY;
    private Quaternion originalRotation;

    void Start ()
    {
        // Captured once, so the mouse angles are added to the object's starting orientation
        // instead of replacing it.
        originalRotation = transform.localRotation;
    }

    void Update ()
    {
        {
            // rotate the camera based on the player input
            // move the camera position with player input
            Vector3 targetPosition = new Vector3(0, 0, 0);
            float horizontal = Input.GetAxis("Horizontal");
            float vertical = Input.GetAxis("Vertical");
            // Axis values within plus or minus m_sensitivity count as no input. Past that
            // threshold the step is the full m_movementAmount, however far the axis is pushed. For
            // example, horizontal 0.3 and vertical 0 give a local move of (0.5, 0, 0).
            if (horizontal < -m_sensitivity)
            {
                targetPosition.x = -m_movementAmount;
            }
            if (horizontal > m_sensitivity)
            {
                targetPosition.x = m_movementAmount;
            }
            if (vertical < -m_sensitivity)
            {
                targetPosition.z = -m_movementAmount;
            }
            if (vertical > m_sensitivity)
            {
                targetPosition.z = m_movementAmount;
            }
            // Translate works in local space by default, and the step is applied once per frame
            // without scaling by Time.deltaTime.
            transform.Translate(targetPosition);
            if (axes == RotationAxes.MouseXAndY)
            {
                // Read the mouse input axis
                m_rotationX += Input.GetAxis("Mouse X") * m_sensitivityX;
                m_rotationY += Input.GetAxis("Mouse Y") * m_sensitivityY;

                // The properties return the fields that were just updated, so clamping sees this
                // frame's sum. With the default pitch limits of 0 and 54, the camera tilts only
                // between level and 54 degrees up.
                m_rotationX = ClampAngle(rotationX, m_minimumX, m_maximumX);
                m_rotationY = ClampAngle(rotationY, m_minimumY, m_maximumY);

                Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                Quaternion yQuaternion = Quaternion.AngleAxis(rotationY, -Vector3.right);

                transform.localRotation = originalRotation * xQuaternion * yQuaternion;
            }
            else if (axes == RotationAxes.MouseX)
            {
                m_rotationX += Input.GetAxis("Mouse X") * m_sensitivityX;
                m_rotationX = ClampAngle(rotationX, m_minimumX, m_maximumX);

                Quaternion xQuaternion = Quaternion.AngleAxis(rotationX, Vector3.up);
                transform.localRotation = originalRotation * xQuaternion;
            }
            else
            {
                m_rotationY += Input.GetAxis("Mouse Y") * m_sensitivityY;
                m_rotationY = ClampAngle(rotationY, m_minimumY, m_maximumY);

                // Negating the angle about Vector3.right gives the same pitch as the positive
                // angle about -Vector3.right used in the combined branch.
                Quaternion yQuaternion = Quaternion.AngleAxis(-rotationY, Vector3.right);
                transform.localRotation = originalRotation * yQuaternion;
            }
        }
    }

    /// <summary>
    /// Wraps once by 360 degrees before clamping, so 380 with limits -360 and 360 becomes 20.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
