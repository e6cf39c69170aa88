using UnityEngine;

/// <summary>
/// Walks this horse toward target while enabled; HorsePlay turns it off on the horse being led.
/// </summary>
public class MoveTowards : MonoBehaviour
{
    public Transform target;
    public float speed;

	void Update ()
    {
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
	}
}
