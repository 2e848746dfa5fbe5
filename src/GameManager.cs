/*
 * Keeps one GameManager alive across scene loads, holding the game state and current level that
 * menus and levels read and write. Instance builds a new GameObject on first use if none exists,
 * and Awake removes any later duplicate, so the first instance stays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public enum Estado
    {
        Inicio = 1,
        Juego = 2,
        Derrota = 3,
        Victoria = 4
    }
    public Estado estadoActual;

    private static GameManager _instance;

    public int currentLevel;

    //Singleton
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // AddComponent runs Awake at once, which already registers and persists this
                // instance.
                _instance = new GameObject("GameManager").AddComponent<GameManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        //Para que no se destruyan todos
        if (_instance && _instance.GetInstanceID() != GetInstanceID())
        {
            // A copy placed in a later-loaded scene destroys itself here.
            DestroyImmediate(gameObject);
        }
        else
        {
            _instance = this;
            DontDestroyOnLoad(_instance);
        }
        estadoActual = Estado.Inicio;
    }
    public void CambiarEstado(int i)
    {
        // Values 1 to 4 map to Inicio, Juego, Derrota and Victoria.
        estadoActual = (Estado)i;
    }
}
