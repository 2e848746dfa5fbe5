/*
 * Shows one menu panel chosen from the GameManager state when the menu scene starts, and unlocks
 * level buttons up to the saved MaxLevel. Button handlers set the state to Juego and currentLevel
 * before loading a scene, so the level scene reads them on start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public GameObject[] menus;
    public Button[] levels;
    // Start is called before the first frame update
    void Start()
    {
        
        print("Entro el menu de inicio:");
        print((int)GameManager.Instance.estadoActual);
        if (GameManager.Instance.estadoActual == GameManager.Estado.Inicio)
        {
            // Inicio shows panel 0, Derrota panel 1, Victoria panel 4; Juego shows none.
            MostrarMenu(0);
        }
        if (GameManager.Instance.estadoActual == GameManager.Estado.Derrota)
        {
            MostrarMenu(1);
        }
        if (GameManager.Instance.estadoActual == GameManager.Estado.Victoria)
        {
            MostrarMenu(4);
        }

        // MaxLevel defaults to 0, so nothing unlocks; with MaxLevel 2, levels[0] and levels[1]
        // unlock. levels must hold at least MaxLevel buttons.
        for (int i = 0; i < PlayerPrefs.GetInt("MaxLevel"); i++)
        {
            levels[i].interactable = true;
        }
    }

    public void MostrarMenu(int num)
    {
        // Every panel except num is hidden, so a num outside the array hides them all.
        for (int i = 0; i < menus.GetLength(0); i++)
        {
            if(num == i)
            {
                menus[i].SetActive(true);
            }
            else
            {
                menus[i].SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape quits from the main panel and returns to it from any other.
            if (menus[0].activeSelf)
            {
                Salir();
            }
            else
            {
                MostrarMenu(0);
            }
        }
    }
    public void reintentareNivel()
    {
        cargaNivel(GameManager.Instance.currentLevel);
    }
    public void siguienteNivel()
    {

        cargaNivel(GameManager.Instance.currentLevel + 1);
        // Prints the new level, as cargaNivel has already updated it.
        print("nivel : "+GameManager.Instance.currentLevel);
    }
    public void iniciarNivel()
    {
        GameManager.Instance.CambiarEstado((int)GameManager.Estado.Juego);
        GameManager.Instance.currentLevel = 1;
        SceneManager.LoadScene(1);
    }
    public void cargaNivel(int i)
    {
        GameManager.Instance.CambiarEstado((int)GameManager.Estado.Juego);
        GameManager.Instance.currentLevel = i;
        // The scene index equals the level number, and scene 0 is this menu.
        SceneManager.LoadScene(i);
    }
    public void Salir()
    {
        Application.Quit();
    }
}
