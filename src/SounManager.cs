/*
 * Toggles the global AudioListener pause from a button and swaps its icon: spr[0] when sound
 * plays, spr[1] when paused. Start matches the icon to the current pause value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SounManager : MonoBehaviour
{
    public Image im;
    public Sprite[] spr;
    // Start is called before the first frame update
    void Start()
    {
        if (AudioListener.pause)
        {
            ChangeImage(1);
        }
        else
        {
            ChangeImage(0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Mute()
    {
        print("presed");
        if (AudioListener.pause)
        {
            AudioListener.pause = false;
            ChangeImage(0);
        }
        else
        {
            AudioListener.pause = true;
            ChangeImage(1);
        }
    }
    public void ChangeImage(int n)
    {

        // spr needs at least two sprites.
        im.sprite = spr[n];
    }
}
