using UnityEngine;

public class SoundCore : MonoBehaviour
{
    public const int NUM_AUDIO_SOURCES = 4;

    public AudioClip SoundBuy;

    private AudioSource[] audioSources;
    private int nextAudioSource = 0;

    private void Awake()
    {
        audioSources = new AudioSource[NUM_AUDIO_SOURCES];
        for (int i = 0; i < NUM_AUDIO_SOURCES; i++)
        {
            audioSources[i] = gameObject.AddComponent<AudioSource>();
        }
    }

    //---------------------------------------------------------
    // The sources take turns.
    //---------------------------------------------------------
    public AudioSource GetNextAudioSource()
    {
        AudioSource source = audioSources[nextAudioSource];
        // Round robin: with four sources the fifth call gets the first again, cutting off any
        // sound it still plays.
        nextAudioSource = (nextAudioSource + 1) % audioSources.Length;
        return source;
    }

    public void PlaySound(AudioSource source)
    {
        // Read on each play, so a changed volume applies from the next sound.
        source.volume = Globals.TheOptions.SoundVolume;
        source.Play();
    }
}
