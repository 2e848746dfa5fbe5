/*
 * Drives an enemy that spins its model, closes in on the object tagged "Player" every frame and
 * sways along its local axes by a cosine of level time. Start copies the speeds from
 * LevelManager.lm according to the enemy type, so that manager must exist first. Each hit by a
 * "Projectile" object costs one life; at zero the enemy spawns its explosion, destroys itself and
 * the projectile and reports its score. A boss also shows its remaining life as a percentage on a
 * slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour{
    public enum EnemyType
    {
        Boss,
        Minion,
    }
    public enum MovementType{
        Horizontal,
        Vertical,
        Ninguno,
        Ambos
    }

    public MovementType tipoMovimiento;
    public EnemyType tipoEnemigo;
    public int life = 1;
    public Slider bossLife;
    public int scoreAmount;
    public GameObject model;
    public GameObject explosionPrefab;

    /// <summary>
    /// Found by tag once in Start; Update chases it, so the scene needs a "Player"-tagged object.
    /// </summary>
    Transform _player;
    /// <summary>
    /// Starting life, kept so the boss slider can show a fraction.
    /// </summary>
    int _maxLife;
    float _reachingSpeed;
    float _movementSpeed;

    void Start()
    {
        _maxLife = life;
        _player = GameObject.FindGameObjectWithTag("Player").transform;
        switch (tipoEnemigo)
        {
            case EnemyType.Minion:
                _reachingSpeed = LevelManager.lm.reachingSpeedEnemigos;
                _movementSpeed = LevelManager.lm.movementSpeedEnemigos;
                break;
            case EnemyType.Boss:
                _reachingSpeed = LevelManager.lm.reachingSpeedBoss;
                _movementSpeed = LevelManager.lm.movementSpeedBoss;
                break;
        }
    }

    void OnCollisionEnter(Collision newCollision)
    {
        //If i get hit by a projectile, decrement life and if dead, destroy both objects
        if (newCollision.gameObject.tag == "Projectile")
        {
            life--;
            if (life <= 0)
            {                
                Explode();
                Destroy(newCollision.gameObject);
                Destroy(gameObject);
                LevelManager.lm.EnemyDestroy(scoreAmount);                
            }
            
            // This still runs after the killing hit, so the slider ends at 0.
            if (tipoEnemigo == EnemyType.Boss)
            {
                // The float cast avoids integer division; life 3 of 5 gives 0.6, so the slider
                // shows 60.
                bossLife.value = (int) (((float) life / _maxLife) * 100f);
            }
        }
    }

    void Explode()
    {
        // The prefab is optional; without it the enemy just disappears.
        if (explosionPrefab)
        {
            Instantiate(explosionPrefab, transform.position, transform.rotation);
        }
    }

    void Update()
    {
        print(_movementSpeed);
        model.transform.Rotate(new Vector3(0, 60, 0) * Time.deltaTime);
        // MoveTowards never overshoots the player; each step is capped at speed times frame time.
        transform.position = Vector3.MoveTowards(transform.position, _player.position, _reachingSpeed*Time.deltaTime);

        // Cosine changes sign, so the local offset swings back and forth; the boss uses half the
        // time, doubling its period. Types without a case get no swing.
        switch (tipoMovimiento)
        {
            case MovementType.Horizontal:
                if (tipoEnemigo == EnemyType.Boss)
                {
                    gameObject.transform.Translate(Vector3.forward * Mathf.Cos(Time.timeSinceLevelLoad / 2) * _movementSpeed);
                }
                else
                {
                    gameObject.transform.Translate(Vector3.forward * Mathf.Cos(Time.timeSinceLevelLoad) * _movementSpeed);
                }
                break;
            case MovementType.Vertical:
                if (tipoEnemigo == EnemyType.Boss)
                {
                    gameObject.transform.Translate(Vector3.up * Mathf.Cos(Time.timeSinceLevelLoad / 2) * _movementSpeed);
                }
                else
                {
                    gameObject.transform.Translate(Vector3.up * Mathf.Cos(Time.timeSinceLevelLoad) * _movementSpeed);
                }
                break;
            case MovementType.Ambos:
                if (tipoEnemigo == EnemyType.Boss)
                {
                    gameObject.transform.Translate(Vector3.forward * Mathf.Cos(Time.timeSinceLevelLoad / 2) * _movementSpeed);
                    // The vertical swing runs five times as fast as the horizontal one.
                    gameObject.transform.Translate(Vector3.up * Mathf.Cos(Time.timeSinceLevelLoad * 5) * _movementSpeed);
                }
                else
                {
                    gameObject.transform.Translate(Vector3.forward * Mathf.Cos(Time.timeSinceLevelLoad) * _movementSpeed);
                    gameObject.transform.Translate(Vector3.up * Mathf.Cos(Time.timeSinceLevelLoad * 5) * _movementSpeed);
                }
                break;
        }
    }
}
