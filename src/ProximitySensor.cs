using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProximitySensor : MonoBehaviour
{
    public Text distanciaObjetivoMasCercano;
    public GameObject alertPanel;
    private GameObject[] _enemigos;
    private float _elapsedTime = 0;
    public float minDistance = 100f;

    void Start()
    {

    }

    void Update()
    {
        alertPanel.SetActive(false);

        //Encuentra el mas cercano
        //Dependiendo de la longitud se le da el valor

        _enemigos = GameObject.FindGameObjectsWithTag("Enemy");
        // Seeds the minimum with the first enemy; the loop then finds the nearest.
        if (_enemigos.GetLength(0) > 0)
        {
            minDistance = Vector3.Distance(transform.position, _enemigos[0].transform.position) ;
        }
        //Si no se pone un valor muy alto para que siempre logre salir del juego
        else
        {
            // With no enemies, 103 minus the 3-unit offset gives 100, well above every threshold.
            minDistance = 103;
        }
        foreach (GameObject target in _enemigos)
        {
            float d = Vector3.Distance(transform.position, target.transform.position);

            //Encuentra el que le esta haciendo mas daño
            if (minDistance > d)
            {
                minDistance = d;
            }

        }
        // The 3-unit offset means an enemy at distance 3 reads as 0 and ends the run.
        minDistance = minDistance - 3;
        distanciaObjetivoMasCercano.text = "Proximity: " + Mathf.Round(minDistance);

        // The alarm time accumulates only while the nearest enemy is within 5 after the offset.
        if (minDistance <= 5)
        {
            _elapsedTime += Time.deltaTime;
        }
        else
        {
            _elapsedTime = 0;
        }
        // The panel shows between 0.5 and 1 second, then the timer wraps to 0, so it blinks while
        // the enemy stays close.
        if (_elapsedTime > .5)
        {
            alertPanel.SetActive(true);
        }
        else
        {
            alertPanel.SetActive(false);
        }
        if (_elapsedTime >= 1)
        {
            _elapsedTime = 0;
        }

        if (minDistance <= 0)
        {
            // Loads the menu scene as defeat, which shows menus[1].
            GameManager.Instance.CambiarEstado((int)GameManager.Estado.Derrota);
            SceneManager.LoadScene(0);
        }
    }
}
