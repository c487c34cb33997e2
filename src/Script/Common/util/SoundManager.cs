/*
 * Plays one-shot effects and cross-fading background music from clips under Resources, looked up
 * by sound ID. Each effect gets its own child object, destroyed once the clip has had time to
 * finish. A music change starts the new track silent and hands the previous one to oldBgm. Each
 * advanceTime call then moves both volumes by 0.02, fading the old track out and the new one
 * toward BgmVolume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager : MonoBehaviour, ICycle
{
    public static SoundManager instance;

    public static float BgmVolume = 1f;
    public static float EffectVolume = 1f;

    //当前已播放状态
    private GameObject oldBgm;
    //将要播放状态
    private GameObject newBgm;

    //背景切换所需时间，避免短时间多次播放
    private int OutTime;
    //背景音乐名字
    private string BgmSoundName = string.Empty;

    public SoundManager()
    {
    }

    public void playEffect(int SoundID)
    {
        // The lookup result is used only if it is a SoundAPI; anything else becomes null and
        // nothing plays.
        SoundAPI api = Config.instance.getApiNode("9d07e0e08af7f96cf45be0112b9ccfbe", SoundID) as SoundAPI;
        if (api == null) return;
        AudioClip clip = getAudioClip(ResURL.EffectSound + api.SoundName);
        if (clip)
        {
            GameObject main = new GameObject("Effect_" + api.SoundName);
            main.transform.SetParent(this.transform);
            AudioSource SoundSimple = main.AddComponent<AudioSource>();
            
            SoundSimple.loop = false;
            SoundSimple.clip = clip;
            SoundSimple.volume = EffectVolume;
            SoundSimple.Play();

            StartCoroutine(PlayClipEndDestroy(clip, main));
        }
    }


    //播放背景音乐
    public void PlayBgm(int SoundID)
    {
        //播放切换时间缓冲 
        if (OutTime > 0) return;

        SoundAPI api = Config.instance.getApiNode("9d07e0e08af7f96cf45be0112b9ccfbe", SoundID) as SoundAPI; 
        if (api == null) return;
        AudioClip clip = getAudioClip(ResURL.BgmSound + api.SoundName);
        if (clip)
        {
            // Asking for the track already playing does nothing, so it doesn't restart.
            if (BgmSoundName == api.SoundName) return;
            BgmSoundName = api.SoundName;

            if (newBgm != null)
            {
                oldBgm = newBgm;
            }
            newBgm = new GameObject("Bgm" + api.SoundName);
            newBgm.transform.SetParent(this.transform);
            AudioSource aplayer = newBgm.AddComponent<AudioSource>();

            aplayer.clip = clip;
            aplayer.loop = true;
            aplayer.volume = 0;
            aplayer.Play();

            // Later PlayBgm calls are ignored until advanceTime has subtracted 1500 in total, e.g.
            // 15 calls of 100.
            OutTime = 1500;
        }
    }

	private AudioClip getAudioClip(string name)
	{
		var pObject = (Resources.Load(name) as AudioClip);
		if (pObject == null)
		{
			return null;
		}
		return pObject;
	}

    private IEnumerator PlayClipEndDestroy(AudioClip clip, GameObject obj)
    {
        if (clip == null || obj == null) yield break;

        // WaitForSeconds counts scaled time while audio plays in real time, so the length is
        // multiplied by timeScale: a 3 s clip at timeScale 2 waits 6 scaled seconds, which is 3
        // real seconds.
        yield return new WaitForSeconds(clip.length * Time.timeScale);
        Destroy(obj);

    }

  
    public void advanceTime(int time)
    {
        //本地记录的旧音乐文件，将声音逐步关闭
        if (oldBgm)
        {
            AudioSource volumePlayer = oldBgm.GetComponent<AudioSource>();
            if (volumePlayer.volume > 0)
            {
                // At 0.02 per call, a track at volume 1 takes 50 calls to reach zero and be
                // destroyed.
                volumePlayer.volume -= 0.02f;
            }
            else
            {
                Destroy(oldBgm);
            }
        }
        if (newBgm)
        {
            AudioSource aplayer = newBgm.GetComponent<AudioSource>();
            if (aplayer.volume < BgmVolume)
            {
                aplayer.volume = Math.Min(aplayer.volume + 0.02f, SoundManager.BgmVolume);
            }
            // If BgmVolume was lowered, the track steps down to it instead of up.
            if (aplayer.volume > SoundManager.BgmVolume)
            {
                aplayer.volume = Math.Max(aplayer.volume - 0.02f, SoundManager.BgmVolume);
            }
        }
        OutTime -= time;
    }

    public void timeRun()
    {
    }
}
