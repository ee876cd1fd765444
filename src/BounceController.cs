/*
 * Left clicks play a tap sound, unpause a stopped game while hiding the gameOver object, and
 * launch the ball upward; the skybox also turns with time every frame.
 */
using UnityEngine;

public class BounceController : MonoBehaviour
{
    private Rigidbody ballRB;
    public AudioClip tapAudio;

    public float speed = 5;

    private void Start()
    {
        ballRB = GameObject.Find("ball").GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GetComponent<AudioSource>().PlayOneShot(tapAudio, 1F);
            if (Time.timeScale == 0f)
            {
                Time.timeScale = 1;
                GameOver(false);
            }
            // Overwrites velocity, so each tap gives the same upward speed however fast the ball
            // is falling.
            ballRB.velocity = Vector3.up * speed;
        }
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * speed);
    }

    private void GameOver(bool status)
    {
        GameObject.Find("gameOver").SetActive(status);
    }
}
