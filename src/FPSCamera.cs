/*
 * Turns the camera while the left mouse button is held, unless the pointer is over a UI element.
 * Yaw and pitch are kept as two clamped angles that rebuild the local rotation on every late
 * update.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Camera))]
public class FPSCamera : MonoBehaviour {

    [SerializeField]
    private float _xSpeed = 5f;

    [SerializeField]
    private float _ySpeed = 5f;

    [SerializeField]
    private float _minimumX = -360f;

    [SerializeField]
    private float _maximumX = 360f;

    [SerializeField]
    private float _minimumY = -30f;

    [SerializeField]
    private float _maximumY = 30f;

    [SerializeField]
    private Transform _target;

    private float _rotationX;
    private float _rotationY;

    private Quaternion originalRotation;

    void Start()
    {
        // Identity rotation, so the local rotation depends only on the two stored angles.
        originalRotation = Quaternion.Euler(Vector3.zero);
    }

    void LateUpdate()
    {
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (Input.GetMouseButton(0))
        {
            _rotationX -= Input.GetAxis("Mouse X") * _xSpeed;
            _rotationY -= Input.GetAxis("Mouse Y") * _ySpeed;
        }

        _rotationX = ClampAngle(_rotationX, _minimumX, _maximumX);
        _rotationY = ClampAngle(_rotationY, _minimumY, _maximumY);

        Quaternion xQuaternion = Quaternion.AngleAxis(_rotationX, Vector3.up);
        Quaternion yQuaternion = Quaternion.AngleAxis(_rotationY, -Vector3.right);
        this.transform.localRotation = originalRotation * xQuaternion * yQuaternion;
    }

    /// <summary>
    /// Wraps the angle once by 360 degrees, then clamps it. For example -370 with limits -30 and 30
    /// becomes -10 and stays -10, while 50 is clamped to 30.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle<-360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
