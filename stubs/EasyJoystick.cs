// Replacement for EasyJoystick, the third-party on-screen joystick, with the two members HorsePlay sets.
// While the pointer is held on this object, its offset from the centre gives x and y in -1..1, which
// move XAxisTransform along x and YAxisTransform along z by speed x value x deltaTime.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public Transform XAxisTransform, YAxisTransform;
    public float speed = 5;

    void Update()
    {
        for (int i = -1; i < Input.touchCount; i++)
        {
            Vector3 point = i < 0 ? Input.mousePosition : (Vector3)Input.GetTouch(i).position;
            RaycastHit hit;
            if ((i >= 0 || Input.GetMouseButton(0)) && Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit) && hit.collider.gameObject == gameObject)
            {
                Vector3 offset = point - transform.position, size = hit.collider.size;
                XAxisTransform.position += new Vector3(speed * Mathf.Clamp(offset.x * 2 / size.x, -1, 1) * Time.deltaTime, 0, 0);
                YAxisTransform.position += new Vector3(0, 0, speed * Mathf.Clamp(offset.y * 2 / size.y, -1, 1) * Time.deltaTime);
                return;
            }
        }
    }
}
