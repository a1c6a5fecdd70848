/*
 * Keeps a key-to-clip table, filled through ResManager, and plays clips on two AudioSource
 * components added lazily to the manager's own object. One source loops background music; the
 * other plays one-shot effects that can overlap. A key must be loaded before PlayBgm or PlaySfx
 * can find it, and otherwise they log a warning and do nothing. The volume setters act on each
 * source separately and create that source if it does not exist yet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// Plays clips loaded under a key: one looping background track and one-shot sound effects,
    /// each with its own volume.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// A later load under the same key replaces the entry, and a load that returns null leaves
        /// the old entry in place.
        /// </summary>
        private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        private AudioSource bgmSource;
        private AudioSource sfxSource;

        public static AudioManager Instance
        {
            get { return Manager<AudioManager>.Instance; }
        }

        private AudioSource BgmSource
        {
            get
            {
                // The source is created on first use, so a manager that never plays music adds no
                // source; loop is set only here, once.
                if (bgmSource == null)
                {
                    bgmSource = gameObject.AddComponent<AudioSource>();
                    bgmSource.loop = true;
                }
                return bgmSource;
            }
        }

        private AudioSource SfxSource
        {
            get
            {
                if (sfxSource == null)
                {
                    sfxSource = gameObject.AddComponent<AudioSource>();
                }
                return sfxSource;
            }
        }

        public void LoadAudioClip(string key, string path)
        {
            AudioClip clip = Manager<ResManager>.Instance.Load<AudioClip>(path);
            if (clip != null)
            {
                clips[key] = clip;
            }
        }

        /// <summary>
        /// A background track playing the clip stops.
        /// </summary>
        public void UnloadAudioClip(string key)
        {
            AudioClip clip;
            if (!clips.TryGetValue(key, out clip))
            {
                return;
            }
            clips.Remove(key);
            // This reads the field rather than BgmSource, so unloading never creates a source just
            // to check it.
            if (bgmSource != null && bgmSource.clip == clip)
            {
                bgmSource.Stop();
                bgmSource.clip = null;
            }
        }

        public void PlayBgm(string key)
        {
            AudioClip clip;
            if (!clips.TryGetValue(key, out clip))
            {
                Debug.LogWarning("Audio clip not loaded: " + key);
                return;
            }
            BgmSource.clip = clip;
            BgmSource.Play();
        }

        public void StopBgm()
        {
            BgmSource.Stop();
        }

        public void PlaySfx(string key)
        {
            AudioClip clip;
            if (!clips.TryGetValue(key, out clip))
            {
                Debug.LogWarning("Audio clip not loaded: " + key);
                return;
            }
            // PlayOneShot lets effects overlap on one source instead of replacing its clip, and
            // the source's volume scales each of them.
            SfxSource.PlayOneShot(clip);
        }

        public void SetBgmValue(float value)
        {
            BgmSource.volume = value;
        }

        public void SetSfxValue(float value)
        {
            SfxSource.volume = value;
        }
    }
}
