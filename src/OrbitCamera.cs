/*
 * Orbits the camera around a look-at point that Start takes from the target's position, or the
 * world origin when there is no target. Right-button drags change the clamped yaw x and pitch y,
 * and the scroll wheel changes distance. Each late update rebuilds the pose as the rotation
 * applied to a point distance units behind the look-at point; a disabled camera skips all of this.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Camera))]
public class OrbitCamera : MonoBehaviour
{
    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 5.0f;
    public float ySpeed = 5.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;
    public float xMinLimit = -45f;
    public float xMaxLimit = 45f;
    public float minDistance = .5f;
    public float maxDistance = 15f;
    public float xStart = 0;
    public float yStart = 0;
    public float zoomSpeed = 5f;
    public float panSpeed = 0.3f;

    private float x = 0.0f;
    private float y = 0.0f;

    private Vector3 _lookAtPoint;
    private Camera _camera;
    private Vector3 _lastMousePosition;

    // Use this for initialization
    void Start()
    {
        _camera = GetComponent<Camera>();
        _lookAtPoint = target == null ? Vector3.zero : target.position;
        transform.LookAt(target);
        x = xStart;
        y = yStart;
        x = ClampAngle(x, xMinLimit, xMaxLimit);
        y = ClampAngle(y, yMinLimit, yMaxLimit);
        // The inspector distance is replaced by the camera's actual starting distance, clamped to
        // the limits.
        distance = Mathf.Clamp((transform.position - _lookAtPoint).magnitude, minDistance, maxDistance);
        var rotation = Quaternion.Euler(y, x, 0);
        var negDistance = new Vector3(0.0f, 0.0f, -distance);
        var position = rotation * negDistance + _lookAtPoint;
        transform.rotation = rotation;
        transform.position = position;
    }

    void LateUpdate()
    {
        if (!_camera.enabled)
            return;

        // A pointer over UI blocks input only when the right button is not held, so a drag that
        // crosses the UI keeps turning.
        if(!Input.GetMouseButton(1) && EventSystem.current.IsPointerOverGameObject())
            return;

        // Storing the position on the press frame makes the first drag delta zero instead of a
        // jump from an old position.
        if (Input.GetMouseButtonDown(1))
        {
            _lastMousePosition = Input.mousePosition;
        }

        if (Input.GetMouseButton(1))
        {
            var delta = (Input.mousePosition - _lastMousePosition);
            _lastMousePosition = Input.mousePosition;
            // Pixels become degrees at 0.1 times the speed, so a 20 pixel move with xSpeed 5 adds
            // 10 degrees of yaw.
            x += delta.x * 0.1f * xSpeed;
            y -= delta.y * 0.1f * ySpeed;
            x = ClampAngle(x, xMinLimit, xMaxLimit);
            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        var rotation = Quaternion.Euler(y, x, 0);
        // Scrolling forward shortens the distance; an axis value of 0.1 with zoomSpeed 5 moves 0.5
        // units closer, within minDistance and maxDistance.
        distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * zoomSpeed, minDistance, maxDistance);

        var negDistance = new Vector3(0.0f, 0.0f, -distance);
        var position = rotation * negDistance + _lookAtPoint;

        transform.rotation = rotation;
        transform.position = position;
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawRay(_lookAtPoint, (_lookAtPoint - transform.position).normalized);
        Gizmos.color = Color.green;
        Gizmos.DrawRay(_lookAtPoint, ( new Vector3(_lookAtPoint.x, 0f, _lookAtPoint.z) - new Vector3(transform.position.x, 0f, transform.position.z) ).normalized);
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
