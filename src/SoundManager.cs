/*
 * Each method plays one of the five clips once through the shared audioSource, and all of these
 * are assigned from outside. Singleton's Awake makes the newest SoundManager the one reached
 * through Instance.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, each its own clip.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioSource audioSource;
    public AudioClip stageComplete;
    public AudioClip levelComplete;
    public AudioClip lost;
    public AudioClip propHit;
    public AudioClip confetti;

    public void StageComplete() { audioSource.PlayOneShot(stageComplete); }
    public void LevelComplete() { audioSource.PlayOneShot(levelComplete); }
    public void Lost() { audioSource.PlayOneShot(lost); }
    public void PropHit() { audioSource.PlayOneShot(propHit); }
    public void Confetti() { audioSource.PlayOneShot(confetti); }
}
