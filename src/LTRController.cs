/*
 * Spins the object and drives it leftward at speed plus 2 each frame; reaching x ≤ 0 destroys this
 * component.
 */
using UnityEngine;

public class LTRController : MonoBehaviour
{
    public float speed = 5;

    private void Update()
    {
        transform.Rotate(0, 4, 0);
        GetComponent<Rigidbody>().velocity = Vector3.left * (speed + 2);
        if (gameObject.transform.position.x <= 0)
        {
            Destroy(this);
        }
    }
}
