/*
 * Applies the saved music volume to this object's AudioSource, then enables the source once more
 * than tempo seconds have passed.
 */
using UnityEngine;

public class musicavolume : MonoBehaviour
{
    float count = 0;
    public float tempo = 1;
    void Start()
    {
        if (PlayerPrefs.HasKey("volumemusic"))
        {
            MainScript.volumemusic = PlayerPrefs.GetFloat("volumemusic");
        }
        audio.volume = MainScript.volumemusic;

    }

    void Update()
    {
        if (count > tempo)
        {
            audio.enabled = true;

        }
        else
        {
            count += Time.deltaTime;
        }

    }
}
