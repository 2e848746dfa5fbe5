/*
 * Fires projectile on each Jump button press: spawns it one unit ahead along forward, adds a
 * Rigidbody if needed, sets its speed to power along forward, and plays shootSFX if set.
 */
using UnityEngine;

public class Shooter : MonoBehaviour
{
    public GameObject projectile;
    public AudioClip shootSFX = null;
    public float power = 10.0f;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Jump"))
        {
            Shoot();
        }

    }

    public void Shoot()
    {
        // With no projectile assigned, Shoot does nothing.
        if (projectile)
        {
            GameObject ball = Instantiate(
                projectile,
                transform.position + transform.forward,
                transform.rotation
            );
            if (!ball.GetComponent<Rigidbody>())
            {
                ball.AddComponent<Rigidbody>();
            }
            // VelocityChange ignores mass, so power 10 gives 10 units per second for any
            // projectile.
            ball.GetComponent<Rigidbody>().AddForce(
                transform.forward * power,
                ForceMode.VelocityChange
            );
            if (shootSFX)
            {
                // The projectile's own AudioSource is preferred; otherwise the clip plays once at
                // the spawn point.
                if (ball.GetComponent<AudioSource>())
                {
                    ball.GetComponent<AudioSource>().PlayOneShot(shootSFX);
                }
                else
                {
                    AudioSource.PlayClipAtPoint(shootSFX, ball.transform.position);
                }
            }
        }
    }
}
