/*
 * Keeps the most recently awakened AudioManager in Instance and plays one-shot clips through its
 * wired audioSource.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public AudioSource audioSource;

    void Awake()
    {
        Instance = this;
    }

    public void PlayAudioOnce(AudioClip audioClip)
    {
        audioSource.PlayOneShot(audioClip);
    }
}
