using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject[] evilBall;
    public GameObject[] goodRing;
    public Transform evilBallSpwan, goodRingSpwan;
    public Material[] skyboxes;
    public GameObject gameOver;
    public float spwanDelay = 2f, wavesDelay = 1f;

    private int max;

    // Start is called before the first frame update
    private void Start()
    {
        //random skybox
        RenderSettings.skybox = skyboxes[new System.Random().Next(0, skyboxes.Length)];
        // max is the highest roll; after level 15 it is 7 or 8, so the double wave stays possible.
        max = (PlayerPrefs.GetInt("Level", 1) <= 15) ? 15 : Random.Range(7, 9);
    }

    private void Update()
    {
        // spwanDelay first acts as the initial delay, then holds the time of the next wave.
        if (Time.time >= spwanDelay)
        {
            SpawnWave();
            spwanDelay = Time.time + wavesDelay;
        }
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * 4);
    }

    private void SpawnWave()
    {
        // 0 spawns nothing, 1 a hazard, 2 a ring; roll 8 spawns both.
        var kind = Random.Range(0, 3);
        var roll = Random.Range(5, max + 1);
        if (kind == 1 || roll == 8)
        {
            Instantiate(evilBall[new System.Random().Next(0, evilBall.Length)],
                evilBallSpwan.position, Quaternion.identity);
        }
        if (kind == 2 || roll == 8)
        {
            Instantiate(goodRing[0], goodRingSpwan.position, Quaternion.identity);
        }
    }

    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void Pause()
    {
        Time.timeScale = 0;
        gameOver.SetActive(true);
        gameOver.GetComponent<Text>().text = "Play";
    }
}
