using UnityEngine;

/// <summary>
/// Steers the truck. With PlayerPrefs "steering" 0, dragging the pointer around the on-screen steering
/// wheel turns it, accumulated in CarController.totalRotation within +-270 degrees, and steer is
/// totalRotation / divider; any other mode steers by the device tilt, as the wheel models follow it.
/// </summary>
public class Rotation : MonoBehaviour
{
    public GameObject steeringWheel;
    CarController car;
    bool grabbed;
    int finger = -1;
    float lastAngle = float.NaN;

	void Start ()
    {
        car = GetComponent<CarController>();
	}

	void Update ()
    {
        if (PlayerPrefs.GetInt("steering") != 0)
        {
            car.steer = Input.acceleration.x * 20;
            return;
        }
        // The mouse in the editor, or on a phone the finger that went down on the wheel.
        Vector3 point = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
            grabbed = OnWheel(point);
        bool held = grabbed && Input.GetMouseButton(0);
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began && OnWheel(touch.position))
                finger = touch.fingerId;
            if (touch.fingerId == finger && touch.phase != TouchPhase.Ended)
            {
                point = touch.position;
                held = true;
            }
        }
        if (!held)
        {
            finger = -1;
            lastAngle = float.NaN;
            return;
        }
        Vector3 offset = point - car.hcamera.WorldToScreenPoint(steeringWheel.transform.position);
        if (offset.x == 0 && offset.y == 0)
            return;
        // Turning clockwise lowers the pointer's angle round the centre and steers right.
        float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
        if (!float.IsNaN(lastAngle))
            car.totalRotation = Mathf.Clamp(car.totalRotation + Mathf.DeltaAngle(angle, lastAngle), -270, 270);
        lastAngle = angle;
        steeringWheel.transform.localRotation = Quaternion.Euler(0, 0, -car.totalRotation);
        car.steer = car.totalRotation / car.divider;
	}

    bool OnWheel(Vector3 point)
    {
        RaycastHit hit;
        return Physics.Raycast(car.hcamera.ScreenPointToRay(point), out hit) && hit.collider.gameObject == steeringWheel;
    }
}
