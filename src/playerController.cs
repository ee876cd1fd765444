/*
 * Runs the player ball's timed round. The scene starts paused, and while running it counts elapsed
 * time, ending the round when allowedTime minus timer runs out or the score reaches the level
 * target. Score hits add 5 points and bonus seconds, Evil hits take seconds away, and each change
 * flashes as text over a fading image. Reaching the target raises the stored Level, which sets the
 * next target. Ads are requested through commonHelper on load and when a round ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class playerController : MonoBehaviour
{
    public GameObject gameOver;
    public Text gameOverMsg;
    public GameObject restartBtn;
    public GameObject secondsFadeImage;
    public Text seconds;
    public GameObject socialShareBtn;
    public int scoreMultiplier = 50;
    public Text scoreCount;
    public Material[] ballTexture;
    public Text targetScore;
    public Sprite playSprite;
    public Sprite restartSprite;
    public float allowedTime = 30f;
    private float timer;
    public CommonHelper commonHelper;

    private void Awake()
    {
        // Starts frozen; BounceController's click handler sets timeScale back to 1.
        Time.timeScale = 0;
        transform.GetComponent<Renderer>().material = ballTexture[new System.Random().Next(0, ballTexture.Length)];
        restartBtn.GetComponent<Image>().sprite = playSprite;
        socialShareBtn.SetActive(false);
        commonHelper.ShowAd(CommonHelper.Placement.Banner);
        // The target is Level times scoreMultiplier, e.g. level 3 with 50 gives 150.
        targetScore.text = string.Empty + PlayerPrefs.GetInt("Level", 1) * scoreMultiplier;
    }

    private void Update()
    {
        if (Time.timeScale != 0)
        {
            timer += Time.deltaTime;
            UpdateRemainingTime();
            transform.Rotate(0, 0, -6);
            if (transform.position.z != 0)
            {
                // Snaps any drift on z back to 0.
                transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            }
            Debug.Log(allowedTime);
            if (allowedTime - timer <= 0)
            {
                commonHelper.ShowAd(CommonHelper.Placement.Interstitial);
                Debug.Log("Allowed");
                // Setting timeScale to 0 skips this whole block on later frames, so the ad and
                // message fire once.
                Time.timeScale = 0;
                GameOver(true);
                restartBtn.GetComponent<Image>().sprite = restartSprite;
                socialShareBtn.SetActive(true);
                gameOverMsg.text = "Game Over\nTotal Time: " + timer.ToString("F") + "\nScore: " + scoreCount.text;
            }
            if (int.Parse(scoreCount.text) >= PlayerPrefs.GetInt("Level", 1) * scoreMultiplier)
            {
                commonHelper.ShowAd(CommonHelper.Placement.Interstitial);
                var level = PlayerPrefs.GetInt("Level", 1);
                // The saved Level goes up, but the message still names the level just finished;
                // Awake reads the new value on the next load.
                PlayerPrefs.SetInt("Level", level + 1);
                Time.timeScale = 0;
                GameOver(true);
                socialShareBtn.SetActive(true);
                restartBtn.GetComponent<Image>().sprite = restartSprite;
                gameOverMsg.text = "Level " + level + " Complete\nTotal Time: " + timer.ToString("F") + "\nScore: " + scoreCount.text;
            }
        }
        // Only while running: pushing timer past allowedTime ends the round on the next
        // running frame. E.g. allowed 30, timer 12 becomes 43, leaving -13.
        if (Time.timeScale != 0 && transform.position.y <= -5)
        {
            timer = allowedTime + timer + 1;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var addTime = 0;
        if (collision.gameObject.tag == "Score")
        {
            Destroy(collision.gameObject);
            // Next excludes its upper bound: a Score hit adds 3 to 8 seconds, an Evil hit below
            // removes 2 to 7.
            addTime = new System.Random().Next(3, 9);
            scoreCount.text = (int.Parse(scoreCount.text) + 5).ToString();
            allowedTime += addTime;
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            seconds.text = "+" + addTime;
            // Both coroutines start together: the image fades in over one second, then wait fades
            // it out over 0.3 s and clears the text.
            StartCoroutine(FadeTo(1.0f, 1.0f));
            StartCoroutine(wait(1));
        }
        else if (collision.gameObject.tag == "Evil")
        {
            Destroy(collision.gameObject);
            addTime = new System.Random().Next(2, 8);
            allowedTime -= addTime;
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            seconds.text = "-" + addTime;
            StartCoroutine(FadeTo(1.0f, 1.0f));
            StartCoroutine(wait(1));
        }
    }

    private void UpdateRemainingTime()
    {
        // Looked up by name every frame; e.g. allowedTime 30 and timer 12.5 show 17.50.
        GameObject.Find("totalTime").GetComponent<Text>().text = (allowedTime - timer).ToString("F2");
    }

    private void GameOver(bool status)
    {
        gameOver.SetActive(status);
    }

    private IEnumerator FadeTo(float aValue, float aTime)
    {
        var image = secondsFadeImage.GetComponent<Image>();
        float alpha = image.color.a;
        // t grows by each frame's share of aTime, e.g. 0.3 s at 60 fps takes about 18 frames from
        // the starting alpha to aValue.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            image.color = new Color(0, 0, 0, Mathf.Lerp(alpha, aValue, t));
            yield return null;
        }
    }

    private IEnumerator wait(float aTime)
    {
        yield return new WaitForSeconds(aTime);
        StartCoroutine(FadeTo(0.0f, 0.3f));
        seconds.text = string.Empty;
    }

}
