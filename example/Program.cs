/*
 * Runs the game in a console, one input line per step. Main registers Build as the "Main" scene's
 * builder and loads it. After each step it prints the text of active Text objects and the x,y of
 * active objects with a Rigidbody. Play maps a line to a tap, a pause or restart call on the
 * manager, or a number of seconds, then advances the stub engine at 60 frames per second. Build
 * assembles the ball, manager, labels, spawn points, two inactive prefabs and a wall, and the
 * tests reuse it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // LoadScene clears all objects and then calls this builder, so Build must be registered
        // before the load.
        SceneManager.builders["Main"] = Build;
        SceneManager.LoadScene("Main");
        // Starting at "0" runs one frame before any input, which lets Awake and Start run and
        // shows the first state; end of input gives null and stops the loop.
        for (var line = "0"; line != null; line = Console.ReadLine())
        {
            Play(line.Trim());
            var shown = Engine.objects.Where(o => o.activeSelf).ToList();
            shown.Where(o => o.GetComponent<Text>() != null).ToList().ForEach(o => Console.WriteLine(o.name + ": " + o.GetComponent<Text>().text));
            Console.WriteLine(string.Join("  ", shown.Where(o => o.GetComponent<Rigidbody>() != null)
                .Select(o => $"{o.name} {o.transform.position.x:F1},{o.transform.position.y:F1}")) + "\n");
        }
    }

    public static void Play(string line)
    {
        var game = GameObject.Find("manager").GetComponent<GameManager>();
        var press = line switch { "tap" => Input.Tap, "pause" => game.Pause, "restart" => (Action)game.Restart, _ => null };
        press?.Invoke();
        // "0.5" gives 30 frames; "0", "0.001" and every line that is not a number give one frame.
        var frames = float.TryParse(line, out var seconds) ? Math.Max(1, Math.Round(seconds * 60)) : 1;
        for (var i = 0; i < frames; i++)
        {
            Engine.Frame(1 / 60f);
        }
    }

    public static void Build()
    {
        var player = Body("ball", "Player", 2).AddComponent<playerController>();
        player.gameObject.AddComponent<Renderer>();
        player.gameOverMsg = Part<Text>("gameOver");
        player.gameOverMsg.text = "Tap to play";
        player.gameOver = player.gameOverMsg.gameObject;
        Part<Text>("totalTime");
        player.scoreCount = Part<Text>("score");
        player.scoreCount.text = "0";
        player.targetScore = Part<Text>("target");
        player.seconds = Part<Text>("seconds");
        player.secondsFadeImage = Part<Image>("secondsFade").gameObject;
        player.restartBtn = Part<Image>("restartBtn").gameObject;
        player.socialShareBtn = new GameObject("socialShareBtn");
        player.ballTexture = new[] { new Material(), new Material() };
        player.playSprite = new Sprite();
        player.restartSprite = new Sprite();
        player.commonHelper = Part<CommonHelper>("ads");
        var game = Part<GameManager>("manager");
        game.gameOver = player.gameOver;
        game.gameObject.AddComponent<AudioSource>();
        game.gameObject.AddComponent<BounceController>().tapAudio = new AudioClip { name = "tap" };
        game.evilBall = new[] { Prefab("hazard", "Evil") };
        game.goodRing = new[] { Prefab("ring", "Score") };
        game.evilBallSpwan = At("hazardSpawn", 12, -1.5f).transform;
        game.goodRingSpwan = At("ringSpawn", 12, 2).transform;
        game.skyboxes = new[] { new Material(), new Material() };
        var wall = At("wall", -4, 0);
        // The engine takes box size from localScale, so the wall reaches 20 above and 20 below y
        // 0.
        wall.transform.localScale = new Vector3(1, 40, 1);
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<DestroyController>();
    }

    static T Part<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static GameObject At(string name, float x, float y)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Body(string name, string tag, float x)
    {
        var body = At(name, x, 0);
        body.tag = tag;
        body.AddComponent<Rigidbody>();
        body.AddComponent<BoxCollider>();
        return body;
    }

    static GameObject Prefab(string name, string tag)
    {
        var prefab = Body(name, tag, 0);
        prefab.AddComponent<LTRController>();
        // The engine skips inactive objects in physics, collisions and messages, so the prefab
        // stays still; Instantiate makes active copies of it.
        prefab.SetActive(false);
        return prefab;
    }
}
