/*
 * Exercises the game through Program's console host. Each test calls Load, which stores the level
 * in PlayerPrefs, resets the clock, rebuilds the scene and plays a first command. The test then
 * drives frames with Program.Play and reads Text labels, positions and components. Place copies a
 * prefab to a chosen point, and Waves steps one frame at a time, tapping once a second, and
 * reports each frame in which new clones appear. Engine, Time and PlayerPrefs are static, so state
 * carries between tests except what Load resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Tests
{
    playerController player;

    void Load(int level = 1, string first = "tap")
    {
        PlayerPrefs.SetInt("Level", level);
        // LoadScene does not touch the clock, so without this reset wave times would count on from
        // the previous test's end.
        Time.time = 0;
        SceneManager.builders["Main"] = Program.Build;
        SceneManager.LoadScene("Main");
        Program.Play(first);
        player = GameObject.Find("ball").GetComponent<playerController>();
    }

    static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

    static GameObject Place(bool ring, float x, float y)
    {
        var game = GameObject.Find("manager").GetComponent<GameManager>();
        return GameObject.Instantiate((ring ? game.goodRing : game.evilBall)[0], new Vector3(x, y, 0), Quaternion.identity);
    }

    // Taps each second; yields each wave's time and size.
    static IEnumerable<(float time, int size)> Waves(int seconds)
    {
        var known = new HashSet<GameObject>();
        for (var i = 0; i < seconds * 60; i++)
        {
            // A tap is one frame and "0.01" rounds to one frame, so the loop runs exactly seconds
            // times 60 frames.
            Program.Play(i % 60 == 0 ? "tap" : "0.01");
            // known.Add is true only the first time an object is seen, so each clone counts once,
            // in the frame it appears.
            var spawned = Engine.objects.Where(o => o.name.EndsWith("(Clone)") && known.Add(o)).ToList();
            spawned.ForEach(o => Assert.Equal(new Vector3(12, o.tag == "Score" ? 2 : -1.5f, 0), o.transform.position));
            if (spawned.Count > 0)
            {
                yield return (Time.time, spawned.Count);
            }
        }
    }

    [Fact]
    public void LoadedRoundStandsFrozenUntilATapLiftsTheBall()
    {
        Load(3, "1");
        Assert.Equal(0, player.transform.position.y);
        Assert.Equal("150", Shown("target"));
        Assert.Same(player.playSprite, player.restartBtn.GetComponent<Image>().sprite);
        Assert.False(player.socialShareBtn.activeSelf);
        Program.Play("tap");
        Assert.False(player.gameOver.activeSelf);
        Program.Play("0.3");
        Assert.True(player.transform.position.y > 0.5f);
        Program.Play("tap");
        // Exact equality holds because the engine applies gravity before Update in each frame, so
        // a velocity set in Update keeps its value through that frame.
        Assert.Equal(Vector3.up * 5, player.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void WavesComeFromTheSpawnPointsOnceASecond()
    {
        Load();
        var waves = Waves(10).ToList();
        Assert.True(waves[0].time >= 2);
        var gaps = waves.Skip(1).Select((w, i) => w.time - waves[i].time);
        // A gap must lie near a whole second: 1.0 or 2.0 pass, 1.5 fails; the 0.05 slack absorbs
        // float drift from summing 1/60.
        Assert.All(gaps, gap => Assert.True(gap > 0.95f && Math.Abs(gap - Math.Round(gap)) < 0.05f));
    }

    [Fact]
    public void AfterLevelFifteenAHazardAndARingCanComeTogether()
    {
        // max is drawn once a round: load up to 30 rounds.
        Assert.Contains(Enumerable.Range(0, 30), round =>
        {
            Load(16);
            return Waves(8).Any(w => w.size == 2);
        });
    }

    [Fact]
    public void MoverGoesLeftAtSevenPastZeroToTheWallThatSparesTheBall()
    {
        Load();
        player.transform.position = new Vector3(-4, 0, 0);
        var ring = Place(true, 5, 5);
        Program.Play("0.5");
        Assert.Equal(-7, ring.GetComponent<Rigidbody>().velocity.x);
        Program.Play("0.5");
        Assert.Null(ring.GetComponent<LTRController>());
        Program.Play("0.5");
        // The wall spans y -20 to 20, so the ring still meets it while falling; the ball, left
        // inside the wall, is not removed.
        Assert.Null(GameObject.Find("ring(Clone)"));
        Assert.NotNull(GameObject.Find("ball"));
    }

    [Theory]
    [InlineData(true, "5", 3, "+")]
    [InlineData(false, "0", -7, "-")]
    public void RingAddsPointsAndSecondsHazardTakesSeconds(bool ring, string score, int least, string sign)
    {
        Load();
        Place(ring, 2, 0);
        // "0.02" is one frame (1.2 rounds to 1); the copy placed at the ball's start point
        // overlaps it, so contact begins in that frame.
        Program.Play("0.02");
        var added = player.allowedTime - 30;
        Assert.Equal(score, Shown("score"));
        Assert.InRange(added, least, least + 5);
        Assert.Equal(sign + Math.Abs(added), Shown("seconds"));
        Program.Play("1.1");
        Assert.Equal("", Shown("seconds"));
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(30, -6)]
    public void RunningOutOfTimeOrFallingEndsTheRound(float allowed, float y)
    {
        Load();
        player.allowedTime = allowed;
        player.transform.position = new Vector3(2, y, 0);
        Program.Play("1.1");
        // A zero time scale makes deltaTime zero, so bodies stop moving and waits stop counting.
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("Game Over", Shown("gameOver"));
        Assert.Same(player.restartSprite, player.restartBtn.GetComponent<Image>().sprite);
        Assert.True(player.socialShareBtn.activeSelf);
    }

    [Fact]
    public void ReachingTheTargetCompletesTheLevelAndRestartBuildsTheNext()
    {
        Load(2);
        // 95 plus the ring's 5 makes 100, which completes level 2 here.
        player.scoreCount.text = "95";
        Place(true, 2, 0);
        Program.Play("0.02");
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("Level 2 Complete", Shown("gameOver"));
        Program.Play("restart");
        Assert.Equal("0", Shown("score"));
        // 150 is also the level-3 target in the first test.
        Assert.Equal("150", Shown("target"));
    }

    [Fact]
    public void PauseFreezesTheRoundUntilTheNextTap()
    {
        Load();
        Program.Play("0.5");
        Program.Play("pause");
        var left = Shown("totalTime");
        Program.Play("1");
        Assert.Equal("Play", Shown("gameOver"));
        Assert.Equal(left, Shown("totalTime"));
        Program.Play("tap");
        Assert.False(player.gameOver.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }
}
