using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music on one AudioSource and each sound effect on its own AudioSource, found by its
/// Resources path, so a sound can be asked about and stopped by that path.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
    private AudioSource _bgmSource;
    private Dictionary<string, AudioSource> _sfxSources = new Dictionary<string, AudioSource>();
    private float _volumeBGM = 1.0f;
    private float _volumeSFX = 1.0f;

    protected override void Initialize()
    {
        _bgmSource = gameObject.AddComponent<AudioSource>();
    }

    public void SetVolumeBGM(float volume)
    {
        _volumeBGM = volume;
        _bgmSource.volume = volume;
    }

    public void SetVolumeSFX(float volume)
    {
        _volumeSFX = volume;
        foreach (AudioSource source in _sfxSources.Values)
        {
            source.volume = volume;
        }
    }

    // The music already playing is left as it is.
    public void PlayBGM(string path, bool loop = true)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (_bgmSource.clip == clip && _bgmSource.isPlaying)
        {
            return;
        }

        _bgmSource.clip = clip;
        _bgmSource.loop = loop;
        _bgmSource.volume = _volumeBGM;
        _bgmSource.Play();
    }

    public void StopBGM()
    {
        _bgmSource.Stop();
    }

    /// <summary>
    /// With a pitchRange the pitch is picked between minPitch and minPitch + pitchRange.
    /// </summary>
    public void PlaySFX(string path, float pitchRange = 0, float minPitch = 0, bool loop = false)
    {
        AudioSource source;
        if (!_sfxSources.TryGetValue(path, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load<AudioClip>(path);
            _sfxSources.Add(path, source);
        }

        source.loop = loop;
        source.volume = _volumeSFX;
        source.pitch = pitchRange > 0 ? minPitch + UnityEngine.Random.Range(0f, pitchRange) : 1.0f;
        source.Play();
    }

    public bool IsPlayingSFX(string path)
    {
        AudioSource source;
        return _sfxSources.TryGetValue(path, out source) && source.isPlaying;
    }

    public void StopSFX(string path)
    {
        AudioSource source;
        if (_sfxSources.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }
}
