/*
 * Builds each scene in code and drives the engine from text commands. Register puts one builder
 * per build index into Engine.scenes. SceneManager.LoadScene only records Engine.next, and the
 * next Engine.Frame removes the old root objects and then calls that builder. The builders add the
 * game's components first and assign their fields afterwards, so an Awake sent from inside
 * AddComponent sees none of those values, while Start, run later in the same Frame, sees them all.
 * Do turns one command into input state plus frames, and Print reports only what is active in the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Registers a builder for each scene build index, loads the
/// menu, then runs frames from commands typed on standard input and prints the screen after each.
/// </summary>
public static class Program
{
    /// <summary>
    /// Loading scene 0 only sets Engine.next, so the Frame right after it builds the menu that the
    /// first Print shows. The loop ends at end of input or once Application.Quit sets Engine.quit;
    /// quit is tested before reading, so a quit never waits for another line.
    /// </summary>
    public static void Main()
    {
        Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Print();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
            Print();
        }
    }

    public static void Register()
    {
        Engine.scenes[0] = Menu;
        Engine.scenes[1] = () => Level(LevelManager.LevelType.Boss);
        Engine.scenes[2] = () => Level(LevelManager.LevelType.Endless);
    }

    /// <summary>
    /// wait SECONDS, press escape|jump, tilt X Y Z or click NAME.
    /// </summary>
    public static void Do(string line)
    {
        // Runs of spaces are dropped, so a blank line gives no words, FirstOrDefault gives null
        // and the help line is printed. A command without its argument, such as a bare "wait",
        // throws IndexOutOfRangeException at words[1].
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Engine.Run turns seconds into whole 0.02 s frames: "wait 1.5" runs 75 frames,
                // while "wait 0.01" gives 0.5, which MathF.Round takes to 0, so no frame runs.
                Engine.Run(Number(words[1]));
                break;
            case "press":
                // Title case turns "escape" into "Escape", the name Input.GetKeyDown looks for
                // with KeyCode.Escape, and "jump" into the button name "Jump". ToTitleCase leaves
                // an all-capital word such as "ESCAPE" as it is, so it matches nothing. Frame
                // clears Input.down at its end, so the key is down for this one frame only.
                Input.down.Add(CultureInfo.InvariantCulture.TextInfo.ToTitleCase(words[1]));
                Engine.Frame();
                break;
            case "tilt":
                Input.gyro.rotationRateUnbiased = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
                break;
            case "click":
                // Matches by name among all live objects, hidden ones included, and clicks every
                // match. Button.Click ignores a locked or hidden button, so all four "Menu"
                // buttons are clicked but only the one on the shown panel acts.
                var buttons = Engine.objects.Where(o => o.name == words[1]).Select(o => o.GetComponent<Button>()).Where(b => b != null).ToList();
                if (buttons.Count == 0) Console.WriteLine("No button " + words[1]);
                foreach (var button in buttons) button.Click();
                Engine.Frame();
                break;
            default:
                Console.WriteLine("Commands: wait SECONDS, press escape|jump, tilt X Y Z, click NAME");
                break;
        }
        // A click or key that called LoadScene has only set Engine.next; this extra frame builds
        // the new scene so that Print shows it instead of the old one.
        if (Engine.next != null) Engine.Frame();
    }

    public static void Print()
    {
        Console.WriteLine("Scene " + Engine.scene);
        Console.WriteLine("Panels: " + string.Join(", ", GameObject.FindGameObjectsWithTag("Panel").Select(p => p.name)));
        foreach (var text in Shown<Text>()) Console.WriteLine(text.text);
        foreach (var bar in Shown<Slider>()) Console.WriteLine("Boss life: " + bar.value);
        Console.WriteLine("Buttons: " + string.Join(", ", Shown<Button>().Select(b => b.gameObject.name + (b.interactable ? "" : " (locked)"))));
        foreach (var icon in Shown<Image>()) Console.WriteLine("Sound icon: " + icon.sprite.name);
        foreach (var camera in Shown<CameraController>()) Console.WriteLine("Camera " + (camera.mCamera.isPlaying ? "playing" : "stopped") + ", facing " + camera.transform.forward);
        Console.WriteLine("Enemies: " + GameObject.FindGameObjectsWithTag("Enemy").Length);
        Console.WriteLine();
    }

    public static void Menu()
    {
        var menu = new GameObject("Menu").AddComponent<MenuManager>();
        menu.menus = new[] { "Main", "Defeat", "Levels", "Help", "Victory" }.Select(Panel).ToArray();
        AddButton("Play", menu.menus[0], menu.iniciarNivel);
        AddButton("Levels", menu.menus[0], () => menu.MostrarMenu(2));
        AddButton("Help", menu.menus[0], () => menu.MostrarMenu(3));
        AddButton("Quit", menu.menus[0], menu.Salir);
        AddButton("Retry", menu.menus[1], menu.reintentareNivel);
        AddButton("Next", menu.menus[4], menu.siguienteNivel);
        menu.levels = new[] { AddButton("Level1", menu.menus[2], () => menu.cargaNivel(1)), AddButton("Level2", menu.menus[2], () => menu.cargaNivel(2)) };
        foreach (var level in menu.levels) level.interactable = false;
        // Skip(1) leaves out Main. Each other panel gets its own "Menu" button back to panel 0,
        // parented to that panel so it shows only along with it.
        foreach (var panel in menu.menus.Skip(1)) AddButton("Menu", panel, () => menu.MostrarMenu(0));
        AddSound();
    }

    public static void Level(LevelManager.LevelType type)
    {
        var level = new GameObject("Level").AddComponent<LevelManager>();
        level.TipoNivel = type;
        level.ScoreLimitForBoss = 300;
        level.intervaloEnemigos = 3;
        level.reachingSpeedEnemigos = 1;
        level.movementSpeedEnemigos = 0.02f;
        level.reachingSpeedBoss = 0.5f;
        level.movementSpeedBoss = 0.02f;
        var scoreText = Label("Score");
        level.score = scoreText.gameObject.AddComponent<Score>();
        level.score.textValue = scoreText;

        // Passing true makes a template: it is not live, not in Engine.objects, gets no messages
        // and is not found by tag; only its Instantiate clones take part. Children made under it,
        // such as the enemy's Model, are templates too, because a child is live only if its parent
        // is.
        var explosion = new GameObject("Explosion", null, true);
        explosion.AddComponent<TimedObjectDestructor>();
        explosion.AddComponent<Rotator>();
        var spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        spawner.transform.position = new Vector3(0, 0, 30);
        spawner.rango = 0.5f;
        spawner.enemigo = AddEnemy(new GameObject("Enemy", null, true), Enemy.EnemyType.Minion, 1, 100, explosion).gameObject;
        // The boss and its bar exist only on the Boss level and are created inactive, so the Enemy
        // added to the boss gets no Awake until the boss is activated, because Wake skips inactive
        // objects.
        if (type == LevelManager.LevelType.Boss)
        {
            level.BossLife = new GameObject("BossLife");
            level.BossLife.SetActive(false);
            var bar = level.BossLife.AddComponent<Slider>();
            bar.value = 100;
            level.Boss = new GameObject("Boss");
            level.Boss.SetActive(false);
            level.Boss.transform.position = new Vector3(0, 0, 25);
            AddEnemy(level.Boss, Enemy.EnemyType.Boss, 5, 700, explosion).bossLife = bar;
        }

        var player = new GameObject("Player");
        player.tag = "Player";
        var camera = player.AddComponent<CameraController>();
        camera.plane = new GameObject("Plane", player.transform);
        camera.plane.AddComponent<Renderer>();
        var shooter = player.AddComponent<Shooter>();
        shooter.projectile = new GameObject("Projectile", null, true);
        shooter.projectile.tag = "Projectile";
        shooter.projectile.AddComponent<Rigidbody>();
        shooter.projectile.AddComponent<TimedObjectDestructor>().timeOut = 3;
        shooter.shootSFX = new AudioClip { name = "shot" };
        shooter.power = 20;
        var sensor = player.AddComponent<ProximitySensor>();
        sensor.distanciaObjetivoMasCercano = Label("Proximity");
        sensor.alertPanel = Panel("Alert");
        AddButton("Shoot", null, shooter.Shoot);
        AddSound();
    }

    static Enemy AddEnemy(GameObject body, Enemy.EnemyType type, int life, int points, GameObject explosion)
    {
        body.tag = "Enemy";
        var enemy = body.AddComponent<Enemy>();
        enemy.tipoEnemigo = type;
        enemy.tipoMovimiento = Enemy.MovementType.Horizontal;
        enemy.life = life;
        enemy.scoreAmount = points;
        enemy.model = new GameObject("Model", body.transform);
        enemy.explosionPrefab = explosion;
        return enemy;
    }

    /// <summary>
    /// Both builders call this, because a scene load removes every root that is not kept, so each
    /// scene needs its own icon and Sound button.
    /// </summary>
    static void AddSound()
    {
        var sound = new GameObject("SoundIcon").AddComponent<SounManager>();
        sound.im = sound.gameObject.AddComponent<Image>();
        sound.spr = new[] { new Sprite { name = "sound on" }, new Sprite { name = "sound off" } };
        AddButton("Sound", null, sound.Mute);
    }

    static Button AddButton(string name, GameObject panel, Action click)
    {
        var button = new GameObject(name, panel?.transform).AddComponent<Button>();
        button.onClick = click;
        return button;
    }

    static GameObject Panel(string name)
    {
        var panel = new GameObject(name);
        panel.tag = "Panel";
        return panel;
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static IEnumerable<T> Shown<T>() where T : Component => Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(c => c != null);
}
