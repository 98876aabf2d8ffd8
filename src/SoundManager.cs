using UnityEngine;

/// <summary>
/// Plays the list music on one source, looping, and the button and coin effects on another.
/// </summary>
public class SoundManager : Singleton<SoundManager>
{
    public AudioSource bgmSource;
    public AudioSource eftSource;

    public AudioClip bgm_List_Island;
    public AudioClip bgm_List_Jungle;
    public AudioClip bgm_List_Southpole;

    public AudioClip eft_BtnClick;
    public AudioClip eft_PageMove;
    public AudioClip eft_GetCoin1;

    /// <summary>
    /// Leaves the music alone when that clip is already playing, so it does not restart on every
    /// visit to the list.
    /// </summary>
    public void playBGM(AudioClip clip)
    {
        if (bgmSource.clip == clip && bgmSource.isPlaying)
        {
            return;
        }
        bgmSource.clip = clip;
        bgmSource.loop = true;
        bgmSource.Play();
    }

    public void playEFT(AudioClip clip)
    {
        eftSource.PlayOneShot(clip);
    }
}
