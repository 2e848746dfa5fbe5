using UnityEngine;

public class Rotator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins 600 degrees per second about the local z axis.
        transform.Rotate(new Vector3(0, 0, 600) * Time.deltaTime, Space.Self);
    }
}
