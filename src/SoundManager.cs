using System;
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class SoundManager : MonoBehaviour
{
    #region Instance

    public static SoundManager Instance;

    #endregion

    #region Sounds

    [HideInInspector] public AudioClip[] clips;

    [HideInInspector] public AudioClip mainTheme, gameplayTheme;

    #endregion

    #region Fields

    public GameObject soundPrefab;

    #endregion
       
    #region Private_Fields
    //music source
    private AudioSource musicSource;
    #endregion

    #region Methods

    //Awake
    private void Awake()
    {
        //don't destroy on load
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            //get music source
            musicSource = GetComponent<AudioSource>();

            //play main theme
            PlayMusic(mainTheme);

            //update music & sound state
            UpdateState();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    //Level Was Loaded
    private void OnLevelWasLoaded(int level)
    {
        // The Gameplay scene uses its own theme; every other scene uses the main theme, and a clip
        // already playing is not restarted.
        if (Application.loadedLevelName.Equals("Gameplay") && musicSource.clip != gameplayTheme)
        {
            PlayMusic(gameplayTheme);
        }
        else if (!Application.loadedLevelName.Equals("Gameplay") && musicSource != null && musicSource.clip != mainTheme)
        {
            PlayMusic(mainTheme);
        }
    }

    //update sound & music state
    public void UpdateState()
    {
        if(musicSource.isPlaying && !SaveManager.musicOn)
        {
            musicSource.Stop();
        }
        else if(!musicSource.isPlaying && SaveManager.musicOn && musicSource.clip != null && musicSource.enabled)
        {
            musicSource.Play();
        }
    }

    //PlaySound
    public void PlaySound(SoundType sound, float volume = 1, float pitch = 1)
    {
        // clips is indexed by the SoundType value, so its order must match the enum.
        if(SaveManager.soundOn && clips[(int)sound] != null)
        {
            GameObject mySound = Instantiate(soundPrefab) as GameObject;
            // Named after the sound type so StopSound can find it by name; Find returns only one
            // match, so only one of several copies is stopped.
            mySound.name = sound.ToString();
            mySound.GetComponent<AudioSource>().clip = clips[(int)sound];
            mySound.GetComponent<AudioSource>().volume = volume;
            mySound.GetComponent<AudioSource>().pitch = pitch;
            mySound.GetComponent<AudioSource>().Play();

            mySound.transform.parent = transform;

            // Each sound object is destroyed once its clip has played at its pitch.
            StartCoroutine(DestroyShot(clips[(int)sound].length / pitch, mySound));
        }
    }
    //stop sound
    public void StopSound(SoundType sound)
    {
        if (GameObject.Find(sound.ToString()) != null)
            Destroy(GameObject.Find(sound.ToString()));
    }
    //destroy sound with delay
    private IEnumerator DestroyShot(float delay, GameObject obj)
    {
        yield return new WaitForSeconds(delay);
        Destroy(obj);
    }
    //play given music
    public void PlayMusic(AudioClip clip)
    {
        // The clip is assigned even with music off, so a later UpdateState plays this one.
        musicSource.clip = clip;
        if(SaveManager.musicOn)
        {
            musicSource.Play();

            MusicVolumeSmooth(true);
        }
    }

    public void MusicVolumeSmooth(bool plus)
    {
        HOTween.To(musicSource, 1, "volume", plus ? 1f : 0f);
    }

    #endregion

}
