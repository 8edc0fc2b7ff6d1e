using UnityEngine;

/// <summary>
/// Moves this object along the set direction at 10 units per second times the vector's length. It
/// keeps z fixed at -10.
/// </summary>
public class BulletTrail : MonoBehaviour
{
    private Vector3 direction;
    public void SetDirection(Vector3 direction)
    {
        this.direction = direction;
    }

    private void Update()
    {
        transform.position = transform.position + (Time.deltaTime * 10f * direction);
        transform.position = new Vector3(transform.position.x, transform.position.y, -10);
    }
}
