/*
 * Plays short sound effects through a round-robin pool of AudioSources assigned in the Inspector.
 * Preload has to run before any Play method, or each clip is still null. Each Play method checks
 * the mute flag and takes the next source in turn. If that source is still playing, the new sound
 * is skipped instead of cutting the old one off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance = null;

    private const string PATH_SOUND_CLICK        = "Sound/button_click";
    private const string PATH_SOUND_GAME_OVER    = "Sound/end_game";
    private const string PATH_SOUND_COLIDE       = "Sound/select_block";
    private const string PATH_SOUND_GET_BALL     = "Sound/get_score";

    private AudioClip _soundClick;
    private AudioClip _soundGameOver;
    private AudioClip _soundColide;
    private AudioClip _soundGetBall;

    public List<AudioSource> _listSource;

    private int _nIndex;

    /// <summary>
    /// Starts true whatever the saved setting is; PanelSettingScript's sound toggle writes it.
    /// </summary>
    private bool _bAllowPlaySound = true;

    public static SoundManager GetInstance()
    {
        if (_instance == null)
        {
            // Looks up an existing scene object named "SoundManager" instead of creating one, so
            // that object must exist on the first call; it is then kept across scene loads.
            GameObject thisObject = GameObject.Find("SoundManager");
            DontDestroyOnLoad(thisObject);
            _instance = thisObject.GetComponent<SoundManager>();
        }
        return _instance;
    }

    public bool AllowPlaySound
    {
        get { return _bAllowPlaySound; }
        set { _bAllowPlaySound = value; }
    }

    public void Preload()
    {
        _soundClick       = Resources.Load<AudioClip>(PATH_SOUND_CLICK);
        _soundGameOver    = Resources.Load<AudioClip>(PATH_SOUND_GAME_OVER);
        _soundColide      = Resources.Load<AudioClip>(PATH_SOUND_COLIDE);
        _soundGetBall     = Resources.Load<AudioClip>(PATH_SOUND_GET_BALL);
    }

    private AudioSource GetAudioSource()
    {
        // The index wraps before reading: with three sources it goes 0, 1, 2, 0. The check also
        // catches a list that has shrunk, and an empty list makes the indexer throw.
        _nIndex = (_nIndex >= _listSource.Count) ? 0 : _nIndex;
        AudioSource audio = _listSource[_nIndex];
        _nIndex ++;
        return audio;
    }

    public void PlayButtonClick()
    {
        if (!_bAllowPlaySound)
            return;

        AudioSource audio = GetAudioSource();
        // A busy source means the sound is dropped, not queued or moved to another source.
        if (audio.isPlaying)
            return;

        audio.clip = _soundClick;
        audio.Play();
    }

    public void PlayGameOver()
    {
        if (!_bAllowPlaySound)
            return;

        AudioSource audio = GetAudioSource();
        if (audio.isPlaying)
            return;

        audio.clip = _soundGameOver;
        audio.Play();
    }

    public void PlayColide()
    {
        if (!_bAllowPlaySound)
            return;

        AudioSource audio = GetAudioSource();
        if (audio.isPlaying)
            return;

        audio.clip = _soundColide;
        audio.Play();
    }

    public void PlayGetBall()
    {
        if (!_bAllowPlaySound)
            return;

        AudioSource audio = GetAudioSource();
        if (audio.isPlaying)
            return;

        audio.clip = _soundGetBall;
        audio.Play();
    }
}
