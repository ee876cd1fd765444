/*
 * Destroys any object that collides with this one unless it is tagged Player.
 */
using UnityEngine;

public class DestroyController : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag!="Player")
        {
            Destroy(collision.gameObject);
        }
    }
}
