/*
 * Spawns copies of enemigo from this object's position, randomly offset on y and z, whenever the
 * time since the last spawn passes LevelManager.lm.intervaloEnemigos.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemigo;
    [Range(0,15)]
    public float rango;

    private float _intervaloEnemigos;
    private float _tiempoTrascurrido;
    // Start is called before the first frame update
    void Start()
    {
        _intervaloEnemigos = LevelManager.lm.intervaloEnemigos;
    }

    // Update is called once per frame
    void Update()
    {
        // Re-reading each frame picks up the shorter interval set by AumentarDificultad.
        _intervaloEnemigos = LevelManager.lm.intervaloEnemigos;
        _tiempoTrascurrido += Time.deltaTime;
        Vector3 posicion = transform.position;

        if(_tiempoTrascurrido > _intervaloEnemigos)
        {
            // With rango 5 and y at 2, the new y falls between -3 and 7.
            posicion.y += Random.Range(-rango,rango);
            posicion.z += Random.Range(-rango, rango);
            Instantiate(enemigo, posicion, Quaternion.identity);
            // Resetting to zero drops any time past the interval.
            _tiempoTrascurrido = 0;
        }
       
    }
}
