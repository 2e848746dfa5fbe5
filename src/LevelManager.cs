using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Per-scene rules: Endless levels speed up with score, Boss levels release a boss and end in
/// victory.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public enum LevelType {Endless, Boss}
    /// <summary>
    /// Static handle read by EnemySpawner and Enemy; set in Awake, before any script's Start.
    /// </summary>
    public static LevelManager lm;
    public LevelType TipoNivel;
    public int ScoreLimitForBoss;

    public GameObject Boss;
    public GameObject BossLife;

    /// <summary>
    /// Count of difficulty steps already applied.
    /// </summary>
    private int vel;
    public Score score;
    private bool boss;

    [Range(0,10)]
    //Value that decreases with time
    public float intervaloEnemigos;
    [Range(0, 10)]
    public float reachingSpeedEnemigos;
    [Range(0, 1)]
    public float movementSpeedEnemigos;

    [Range(0, 10)]
    public float reachingSpeedBoss;
    [Range(0, 1)]
    public float movementSpeedBoss;

    // Awake is called before any script's Start
    void Awake()
    {
        if (lm == null)
        {
            lm = gameObject.GetComponent<LevelManager>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape abandons the run and goes back to the menu scene as Inicio.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameManager.Instance.CambiarEstado((int)GameManager.Estado.Inicio);
            SceneManager.LoadScene(0);
        }
        switch (TipoNivel)
        {
            case LevelType.Endless:
                // One step per 50 points: at 150 points CurrentValue/50 is 3, so steps run until
                // vel reaches 3, at most one per frame.
                if(score.CurrentValue / 50 > vel)
                {
                    AumentarDificultad();
                    vel = vel+1;
                }
                break;
            case LevelType.Boss:
                // Winning needs more than 1000 points regardless of ScoreLimitForBoss.
                if (score.CurrentValue > 1000)
                {
                    // Only raises MaxLevel when beating a level at or past it, so replaying an
                    // older level never lowers it.
                    if(PlayerPrefs.GetInt("MaxLevel") <= GameManager.Instance.currentLevel)
                    {
                        PlayerPrefs.SetInt("MaxLevel", GameManager.Instance.currentLevel+1);
                    }
                    GameManager.Instance.CambiarEstado((int)GameManager.Estado.Victoria);
                    SceneManager.LoadScene(0);
                    
                }
                    if (score.CurrentValue > ScoreLimitForBoss&&!boss)
                {
                    ReleaseBoss();

                }
                break;
        }
    }
    
    public void EnemyDestroy(int points)
    {
        score.AddToScore(points);
    }

    public void AumentarDificultad()
    {
        // Each step divides the spawn interval by 1.2 and multiplies approach speed by 1.2: an
        // interval of 3 becomes 2.5 after one step.
        intervaloEnemigos = intervaloEnemigos/1.2f;
        reachingSpeedEnemigos = reachingSpeedEnemigos * 1.2f;
    }

    public void ReleaseBoss()
    {
        Boss.SetActive(true);
        BossLife.SetActive(true);
        boss = true;
    }
}
