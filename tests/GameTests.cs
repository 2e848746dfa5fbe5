/*
 * Checks the game's behaviour through the scenes Program builds, calling Engine.Frame and
 * Engine.Run directly, with each frame lasting 0.02 s. All state is static and lasts from one test
 * to the next: Engine's objects and scene, Input, AudioListener, GameManager.Instance and the
 * PlayerPrefs file. For this reason the assembly attribute turns off parallel runs. Each test
 * starts with Load, whose scene change removes the previous test's roots except kept ones, and the
 * constructor resets the pause, gyro rate and quit flag.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each thing the game does, run through the scenes the start builds and the stand-in's frames.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The constructor routes standard error here, where Debug.Log and the "Sound: " lines land, so
    /// the tests can check sound as text.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        Program.Register();
        System.Console.SetError(log);
        AudioListener.pause = false;
        Input.gyro.rotationRateUnbiased = new Vector3(0, 0, 0);
        Engine.quit = false;
    }

    /// <summary>
    /// The state is set before the load so that it is already in place when the new scene is built
    /// and started. One Frame is enough because LoadScene only records Engine.next for that frame.
    /// </summary>
    static void Load(int scene, GameManager.Estado state = GameManager.Estado.Juego)
    {
        GameManager.Instance.CambiarEstado((int)state);
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static T One<T>() where T : Component => Engine.objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    static string[] Panels() => GameObject.FindGameObjectsWithTag("Panel").Select(p => p.name).ToArray();

    static GameObject[] Enemies() => GameObject.FindGameObjectsWithTag("Enemy");

    /// <summary>
    /// Clones the spawner's template enemy, which AddEnemy made Horizontal, then replaces that
    /// movement with the one given (Ninguno by default).
    /// </summary>
    static GameObject Spawn(float z, Enemy.MovementType movement = Enemy.MovementType.Ninguno, float x = 0)
    {
        var enemy = UnityEngine.Object.Instantiate(One<EnemySpawner>().enemigo, new Vector3(x, 0, z), Quaternion.identity);
        enemy.GetComponent<Enemy>().tipoMovimiento = movement;
        return enemy;
    }

    [Fact]
    public void CameraPlaysOnThePlaneTurnsByTheGyroAndStopsOnLeaving()
    {
        Load(1);
        var camera = One<CameraController>();
        Assert.Same(camera.mCamera, camera.plane.GetComponent<Renderer>().material.mainTexture);
        Assert.True(camera.mCamera.isPlaying);
        Program.Do("tilt 1 2 0");
        Engine.Frame();
        var degree = System.MathF.PI / 180;
        // With rate (1, 2, 0) for one frame, these are the x and y of the forward after a turn of
        // -2° about x and then -4° about y.
        Assert.Equal(-System.MathF.Sin(4 * degree) * System.MathF.Cos(2 * degree), camera.transform.forward.x, 4);
        Assert.Equal(System.MathF.Sin(2 * degree), camera.transform.forward.y, 4);
        Load(0);
        // The menu load removes the player root, which sends OnDestroy to its awoken behaviours;
        // after that the camera is expected to be stopped.
        Assert.False(camera.mCamera.isPlaying);
    }

    [Fact]
    public void JumpShootsAlongTheFacingAtPowerWithTheClip()
    {
        Load(1);
        GameObject.FindGameObjectWithTag("Player").transform.Rotate(0, 90, 0);
        Program.Do("press jump");
        var ball = GameObject.FindGameObjectWithTag("Projectile");
        // A 90° turn about y makes the facing (1, 0, 0), so power 20 gives (20, 0, 0). The x of 1
        // + 20 × 0.02 = 1.4 is a start one unit ahead plus one physics step in the same frame as
        // the press.
        Assert.Equal("(20.00, 0.00, 0.00)", ball.GetComponent<Rigidbody>().velocity.ToString());
        Assert.Equal(1 + 20 * Time.deltaTime, ball.transform.position.x, 4);
        Assert.Contains("Sound: shot", log.ToString());
    }

    [Fact]
    public void EnemiesSpawnEachIntervalAtTheSpawnersXWithinRange()
    {
        Load(1);
        One<EnemySpawner>().transform.position = new Vector3(5, 0, 30);
        var frames = 1;
        // frames starts at 1 to count Load's frame, so 3 to 3.05 s means 150 to 152 frames.
        for (; Enemies().Length == 0; frames++) Engine.Frame();
        Assert.InRange(frames * Time.deltaTime, 3, 3.05f);
        var at = Enemies()[0].transform.position;
        Assert.Equal(5, at.x);
        Assert.InRange(at.y, -0.5f, 0.5f);
        Assert.InRange(at.z, 29.5f, 30.5f);
        // 145 frames keep it short of the next interval, and 10 more cross the 6 s mark.
        Engine.Run(2.9f);
        Assert.Single(Enemies());
        Engine.Run(0.2f);
        Assert.Equal(2, Enemies().Length);
    }

    [Fact]
    public void EnemiesCloseInAtReachingSpeedWhileSwaying()
    {
        Load(1);
        var still = Spawn(10);
        var sideways = Spawn(10, Enemy.MovementType.Horizontal, -4);
        var upward = Spawn(10, Enemy.MovementType.Vertical, 4);
        // 50 frames at reachingSpeed 1 take the still enemy from z 10 to 9; the swaying ones get
        // less far in z, or rise in y.
        Engine.Run(1);
        Assert.Equal("(0.00, 0.00, 9.00)", still.transform.position.ToString());
        Assert.InRange(sideways.transform.position.z, 9.7f, 9.95f);
        Assert.InRange(upward.transform.position.y, 0.7f, 0.95f);
    }

    [Fact]
    public void BossesSwayAtHalfRateAndBothBobsFiveTimesFaster()
    {
        Load(1);
        var both = Spawn(10, Enemy.MovementType.Ambos);
        LevelManager.lm.Boss.GetComponent<Enemy>().tipoMovimiento = Enemy.MovementType.Vertical;
        LevelManager.lm.ReleaseBoss();
        // π/2 s is Round(78.54) = 79 frames.
        Engine.Run(System.MathF.PI / 2);
        Assert.InRange(LevelManager.lm.Boss.transform.position.y, 1.3f, 1.5f);
        Assert.InRange(both.transform.position.y, 0.1f, 0.3f);
    }

    [Fact]
    public void HitsTakeALifeAndKillsExplodeAndScore()
    {
        Load(1);
        var minion = Spawn(5);
        Program.Do("press jump");
        // 15 frames let the ball at 20 units/s meet the minion at z 5. Both are removed, and an
        // explosion clone and 100 points are left.
        Engine.Run(0.3f);
        Assert.True(minion == null);
        Assert.Null(GameObject.FindGameObjectWithTag("Projectile"));
        Assert.Contains(Engine.objects, o => o.name == "Explosion(Clone)");
        Assert.Equal(100, LevelManager.lm.score.CurrentValue);

        LevelManager.lm.ReleaseBoss();
        Program.Do("press jump");
        Engine.Run(1.5f);
        // 80 is one hit off five lives (100 × 4/5). The boss's 700 points come only with the kill,
        // hence 100 now and 800 later.
        Assert.Equal(80, One<Slider>().value);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Projectile"));
        Assert.Equal(100, LevelManager.lm.score.CurrentValue);
        LevelManager.lm.Boss.GetComponent<Enemy>().life = 1;
        Program.Do("press jump");
        Engine.Run(1.5f);
        Assert.Equal(0, One<Slider>().value);
        Assert.True(LevelManager.lm.Boss == null);
        Assert.Equal(800, LevelManager.lm.score.CurrentValue);
    }

    [Fact]
    public void EndlessLevelSpeedsUpOneStepAFramePerFiftyPoints()
    {
        Load(2);
        var level = LevelManager.lm;
        level.score.AddToScore(150);
        Engine.Frame();
        // 150 points are three steps of 50, one per frame. After one frame the interval is 3 / 1.2
        // = 2.5 and the speed 1.2; five frames later both have stopped at three steps.
        Assert.Equal(2.5f, level.intervaloEnemigos, 4);
        Assert.Equal(1.2f, level.reachingSpeedEnemigos, 4);
        Engine.Run(0.1f);
        Assert.Equal(3 / 1.2f / 1.2f / 1.2f, level.intervaloEnemigos, 4);
        Assert.Equal(1.2f * 1.2f * 1.2f, level.reachingSpeedEnemigos, 4);
    }

    [Fact]
    public void BossLevelReleasesTheBossThenWinsAndUnlocksTheNextLevel()
    {
        PlayerPrefs.SetInt("MaxLevel", 0);
        Load(0, GameManager.Estado.Inicio);
        Program.Do("click Play");
        // 301 is over ScoreLimitForBoss 300; the next test shows that exactly 300 releases
        // nothing.
        LevelManager.lm.score.AddToScore(301);
        Engine.Frame();
        Assert.True(LevelManager.lm.Boss.activeSelf);
        Assert.True(LevelManager.lm.BossLife.activeSelf);
        LevelManager.lm.Boss.GetComponent<Enemy>().life = 1;
        Program.Do("press jump");
        Engine.Run(1.5f);
        Assert.Equal(0, Engine.scene);
        Assert.Equal(new[] { "Victory" }, Panels());
        Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
    }

    [Fact]
    public void BossLevelNeedsMoreThanItsLimitsAndReplayKeepsMaxLevel()
    {
        PlayerPrefs.SetInt("MaxLevel", 2);
        GameManager.Instance.currentLevel = 1;
        Load(1);
        LevelManager.lm.score.AddToScore(300);
        Engine.Frame();
        Assert.False(LevelManager.lm.Boss.activeSelf);
        LevelManager.lm.score.AddToScore(700);
        // Run(0.04) is two frames: one frame asks for the load and the next builds the menu. A
        // total of 1000 keeps the level running and 1001 ends it, so the score has to exceed 300 +
        // 700.
        Engine.Run(0.04f);
        Assert.Equal(1, Engine.scene);
        LevelManager.lm.score.AddToScore(1);
        Engine.Run(0.04f);
        Assert.Equal(0, Engine.scene);
        Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
    }

    [Fact]
    public void ProximityShowsTheNearestLessThreeBlinksWithinFiveAndEndsInDefeat()
    {
        Load(1);
        var text = One<ProximitySensor>().distanciaObjetivoMasCercano;
        var alert = One<ProximitySensor>().alertPanel;
        Assert.Equal("Proximity: 100", text.text);
        Spawn(20);
        var near = Spawn(10);
        Engine.Frame();
        // The nearer enemy at 10 less three reads 7; the one at 20 is ignored.
        Assert.Equal("Proximity: 7", text.text);
        near.transform.position = new Vector3(0, 0, 7.5f);
        // At 7.5 the reading is 4.5, within five. The panel is first seen between 0.4 and 0.6 s
        // and is off again at 1.1 s.
        Engine.Run(0.4f);
        Assert.False(alert.activeSelf);
        Engine.Run(0.2f);
        Assert.True(alert.activeSelf);
        Engine.Run(0.5f);
        Assert.False(alert.activeSelf);
        near.transform.position = new Vector3(0, 0, 3);
        // At 3 the reading reaches zero and the level is lost; the two frames build the menu on
        // its Defeat panel.
        Engine.Run(0.04f);
        Assert.Equal(0, Engine.scene);
        Assert.Equal(new[] { "Defeat" }, Panels());
    }

    [Fact]
    public void MenuPanelFollowsTheStateAndMaxLevelUnlocksLevelButtons()
    {
        PlayerPrefs.SetInt("MaxLevel", 1);
        Load(0, GameManager.Estado.Inicio);
        Assert.Equal(new[] { "Main" }, Panels());
        Load(0, GameManager.Estado.Derrota);
        Assert.Equal(new[] { "Defeat" }, Panels());
        Load(0, GameManager.Estado.Victoria);
        Assert.Equal(new[] { "Victory" }, Panels());
        One<MenuManager>().MostrarMenu(2);
        // With MaxLevel 1, Level2 stays locked, so its click does nothing and the scene stays 0.
        Program.Do("click Level2");
        Assert.Equal(0, Engine.scene);
        Program.Do("click Level1");
        Assert.Equal(1, Engine.scene);
        Assert.Equal(GameManager.Estado.Juego, GameManager.Instance.estadoActual);
        Assert.Equal(1, GameManager.Instance.currentLevel);
    }

    [Fact]
    public void PlayRetryAndNextLoadTheirLevel()
    {
        Load(0, GameManager.Estado.Inicio);
        Program.Do("click Play");
        Assert.Equal(1, Engine.scene);
        Assert.Equal(GameManager.Estado.Juego, GameManager.Instance.estadoActual);
        Load(0, GameManager.Estado.Derrota);
        Program.Do("click Retry");
        Assert.Equal(1, Engine.scene);
        Load(0, GameManager.Estado.Victoria);
        Program.Do("click Next");
        Assert.Equal(2, Engine.scene);
        Assert.Equal(2, GameManager.Instance.currentLevel);
    }

    [Fact]
    public void EscapeInTheMenuReturnsToMainThenQuits()
    {
        Load(0, GameManager.Estado.Derrota);
        Program.Do("press escape");
        // The first escape goes from Defeat to Main; only an escape on Main quits.
        Assert.Equal(new[] { "Main" }, Panels());
        Assert.False(Engine.quit);
        Program.Do("press escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapeInALevelReturnsToTheMainMenu()
    {
        Load(1);
        Program.Do("press escape");
        Assert.Equal(0, Engine.scene);
        Assert.Equal(new[] { "Main" }, Panels());
    }

    [Fact]
    public void GameStateLivesAcrossScenesAndASecondManagerRemovesItself()
    {
        var manager = GameManager.Instance;
        manager.currentLevel = 2;
        // The same manager outlives two scene loads, which remove every root that is not kept.
        Load(1, GameManager.Estado.Victoria);
        Load(0, GameManager.Estado.Victoria);
        // No Frame runs before the check, so the second manager has to be gone by the time
        // AddComponent returns; Destroy here only queues an object for the end of a frame.
        var second = new GameObject("Second").AddComponent<GameManager>();
        Assert.True(second == null);
        Assert.Same(manager, GameManager.Instance);
        Assert.True(manager);
        Assert.Equal(2, manager.currentLevel);
        Assert.Equal(GameManager.Estado.Victoria, manager.estadoActual);
    }

    [Fact]
    public void SoundMutesAndResumesWithTheMatchingIconInEveryScene()
    {
        Load(0, GameManager.Estado.Inicio);
        Program.Do("click Sound");
        Assert.True(AudioListener.pause);
        Load(1);
        // The icon is rebuilt with the level and still matches AudioListener.pause, which stays
        // set across scenes.
        Assert.Equal("sound off", One<Image>().sprite.name);
        Program.Do("press jump");
        Assert.DoesNotContain("Sound: shot", log.ToString());
        Program.Do("click Sound");
        Assert.False(AudioListener.pause);
        Assert.Equal("sound on", One<Image>().sprite.name);
    }

    [Fact]
    public void TimedObjectsGoAfterTimeOutAndCanLeaveTheirChildren()
    {
        Load(1);
        Program.Do("press jump");
        // The press frame plus 2.9 s is under the 3 s timeOut; 0.2 s more goes past it.
        Engine.Run(2.9f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Projectile"));
        Engine.Run(0.2f);
        Assert.Null(GameObject.FindGameObjectWithTag("Projectile"));
        var parent = new GameObject("Parent");
        var kept = new GameObject("Kept", parent.transform);
        parent.AddComponent<TimedObjectDestructor>().detachChildren = true;
        var other = new GameObject("Other");
        var lost = new GameObject("Lost", other.transform);
        other.AddComponent<TimedObjectDestructor>();
        // None of these set timeOut, yet all are gone within 1.1 s. detachChildren lets Kept
        // outlive its parent, while Lost goes down with Other.
        Engine.Run(1.1f);
        Assert.True(parent == null);
        Assert.False(kept == null);
        Assert.True(lost == null);
    }

    [Fact]
    public void RotatorTurnsSixHundredDegreesASecondAboutItsOwnZ()
    {
        Load(1);
        var explosion = UnityEngine.Object.Instantiate(One<EnemySpawner>().enemigo.GetComponent<Enemy>().explosionPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        explosion.transform.Rotate(0, 90, 0);
        var expected = new GameObject("Expected").transform;
        expected.Rotate(0, 90, 0);
        expected.Rotate(0, 0, 60);
        // 600° a second for 0.1 s (5 frames) is 60° about the object's own z, which Expected
        // matches with y 90 and then z 60; the up vectors are compared as text to two decimals.
        Engine.Run(0.1f);
        Assert.Equal((expected.rotation * Vector3.up).ToString(), (explosion.transform.rotation * Vector3.up).ToString());
    }

    [Fact]
    public void ScoreTextFollowsAddedAndRemovedPoints()
    {
        Load(1);
        var score = LevelManager.lm.score;
        Assert.Equal("Score: 0", score.textValue.text);
        score.AddToScore(30);
        score.RemoveFromScore(10);
        Assert.Equal("Score: 20", score.textValue.text);
    }
}
