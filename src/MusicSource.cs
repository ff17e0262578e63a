using UnityEngine;

public class MusicSource : MonoBehaviour
{
    void Start()
    {

        //this is to make sure that there aren't more than one gameObjects with a music source on the scene.
        if (GameObject.FindGameObjectsWithTag("MusicSource").Length > 1)
        {
            // A duplicate from reloading a scene removes itself so only the first player carries
            // on across scenes.
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        MuteMusic();
    }

    public void MuteMusic()
    {
        // MuteMusic 1 stops playback; any other value plays.
        if (PlayerPrefs.GetInt("MuteMusic") == 1)
        {
            gameObject.GetComponent<AudioSource>().Stop();
        }
        else
        {
            gameObject.GetComponent<AudioSource>().Play();
        }
    }

    void Update()
    {

    }
}
