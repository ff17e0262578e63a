/*
 * Plays the scene's sound effects and, in Awake, copies the scene's tutorial flag into the static
 * Variables so scripts can read it in Start. Playback is gated by canPlayAudio, which starts false
 * and opens one second after Start. After each clip it closes again for 0.01 seconds, so of
 * several requests in a burst only the first plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VariablesSet : MonoBehaviour 
{

    public bool isTutorial;

    public List<AudioClip> audioClips;

    public bool canPlayAudio;

    public GameObject adGameObject;

    public AudioSource _audio;

    void Awake () {

        adGameObject = GameObject.Find("AdMob");

        canPlayAudio = false;

        Variables.isTutorial = isTutorial;
    }

    public void Start(){
        StartCoroutine(RestartAudio(1));
    }

    public IEnumerator RestartAudio(float time){
        yield return new WaitForSeconds(time);
        canPlayAudio = true;
    }

    public void PlayAudio(int audioClip){
        _audio.PlayOneShot(audioClips[audioClip]);
    }

    public void GetAudioClip(Variables.AudioClips audioString){
        // MuteSounds reads 0 when never set, so sound is on by default.
        if (canPlayAudio && PlayerPrefs.GetInt("MuteSounds") == 0) {
            canPlayAudio = false;
            // Enum values map to list slots out of order, e.g. BounceHit uses slot 6 and
            // PlayerMoving slot 2, so audioClips must hold at least eight clips in this
            // arrangement.
            switch (audioString) {
                case Variables.AudioClips.StickyHit:
                _audio.PlayOneShot(audioClips[0], 0.8f);
                break;
                case Variables.AudioClips.SlideHit:
                _audio.PlayOneShot(audioClips[1], 1);
                break;
                case Variables.AudioClips.BounceHit:
                _audio.PlayOneShot(audioClips[6], 0.8f);
                break;
                case Variables.AudioClips.TeleportHit:
                _audio.PlayOneShot(audioClips[7], 1);
                break;
                case Variables.AudioClips.PlayerMoving:
                _audio.PlayOneShot(audioClips[2], 1);
                break;
                case Variables.AudioClips.PlayerDied:
                _audio.PlayOneShot(audioClips[3], 1);
                break;
                case Variables.AudioClips.GoalHit:
                _audio.PlayOneShot(audioClips[4], 1);
                break;
                case Variables.AudioClips.UIMenu:
                _audio.PlayOneShot(audioClips[5], 1);
                break;
            }
            StartCoroutine(RestartAudio(0.01f));
        }
    }
}
