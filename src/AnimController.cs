using UnityEngine;

// The voice of the shop keeper bears in the store: plays the line that fits what happens in the shop
// (a purchase, waiting, the first visit, leaving, the story told while waiting).
public class AnimController : MonoBehaviour
{
    public AudioSource voice;
    public AudioClip[] buyGoodSuccess = new AudioClip[0];
    public AudioClip[] buyGoodFail = new AudioClip[0];
    public AudioClip[] waitIdle = new AudioClip[0];
    public AudioClip[] firstInShopIntroduce = new AudioClip[0];
    public AudioClip[] closeShopWithGood = new AudioClip[0];
    public AudioClip[] closeShopWithNothing = new AudioClip[0];
    // folder under Resources with the story lines, named "<story>_<sentence>"
    public string storyFolder = "Sounds/Story/";

    public void PlayBuyGoodSuccess()
    {
        PlayRandom(buyGoodSuccess, true);
    }

    public void PlayBuyGoodFail()
    {
        PlayRandom(buyGoodFail, true);
    }

    public void PlayWaitIdle(bool interrupt)
    {
        PlayRandom(waitIdle, interrupt);
    }

    public void PlayFirstInShopIntroduce(int index, bool interrupt)
    {
        if (index >= 0 && index < firstInShopIntroduce.Length)
        {
            Play(firstInShopIntroduce[index], interrupt);
        }
    }

    public void PlayCloseShopWithGood()
    {
        PlayRandom(closeShopWithGood, true);
    }

    public void PlayCloseShopWithNothing(bool interrupt)
    {
        PlayRandom(closeShopWithNothing, interrupt);
    }

    public void PlayStoryMusic(int storyId, int sentence, bool interrupt)
    {
        Play(Resources.Load(storyFolder + storyId + "_" + sentence) as AudioClip, interrupt);
    }

    void PlayRandom(AudioClip[] clips, bool interrupt)
    {
        if (clips != null && clips.Length > 0)
        {
            Play(clips[Random.Range(0, clips.Length)], interrupt);
        }
    }

    // A line does not cut the one being said unless asked to.
    void Play(AudioClip clip, bool interrupt)
    {
        if (clip == null)
        {
            return;
        }
        if (voice == null)
        {
            NGUITools.PlaySound(clip);
            return;
        }
        if (voice.isPlaying && !interrupt)
        {
            return;
        }
        voice.Stop();
        voice.clip = clip;
        voice.Play();
    }
}
