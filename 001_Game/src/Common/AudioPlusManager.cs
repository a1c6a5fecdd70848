/*
 * Wraps the framework AudioManager. Music and one-shot effects pass straight through, while a
 * looping effect plays on an AudioSource that this manager adds to its own object. LoadAudioClip
 * records each key's path because the looping path loads the clip itself through ResManager. At
 * most one loop plays at a time, and unloading its key stops it.
 */
using System.Collections.Generic;
using Framework.Core;
using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// The island games' audio: the framework's AudioManager plays the clips; a looping sound
    /// effect plays on this manager's own source until its clip is unloaded.
    /// </summary>
    public class AudioPlusManager : MonoAdapterManager<AudioPlusManager>
    {
        /// <summary>
        /// Maps each key to its resource path and is filled by LoadAudioClip; a repeated key keeps
        /// the latest path.
        /// </summary>
        private readonly Dictionary<string, string> _paths = new Dictionary<string, string>();
        private AudioSource _loopSource;
        private string _loopKey;
        /// <summary>
        /// Kept so that a loop source created after SetSfxValue starts at the current volume.
        /// </summary>
        private float _sfxVolume = 1;

        public override void OnInit()
        {
        }

        protected override void OnDestroy()
        {
            _paths.Clear();
            _loopSource = null;
            _loopKey = null;
        }

        public void LoadAudioClip(string key, string path)
        {
            _paths[key] = path;
            AudioManager.Instance.LoadAudioClip(key, path);
        }

        public void UnloadAudioClip(string key)
        {
            // Stops the loop before its clip is released; unloading any other key leaves the loop
            // playing.
            if (key == _loopKey)
            {
                _loopSource.Stop();
                _loopSource.clip = null;
                _loopKey = null;
            }
            _paths.Remove(key);
            AudioManager.Instance.UnloadAudioClip(key);
        }

        public void PlayBgm(string key)
        {
            AudioManager.Instance.PlayBgm(key);
        }

        public void StopBgm()
        {
            AudioManager.Instance.StopBgm();
        }

        public void PlaySfx(string key, bool loop = false)
        {
            if (!loop)
            {
                AudioManager.Instance.PlaySfx(key);
                return;
            }
            string path;
            // Only the looping path needs the recorded path; one-shots rely on AudioManager alone.
            if (!_paths.TryGetValue(key, out path))
            {
                Debug.LogWarning("Audio clip not loaded: " + key);
                return;
            }
            if (_loopSource == null)
            {
                _loopSource = gameObject.AddComponent<AudioSource>();
                _loopSource.loop = true;
                _loopSource.volume = _sfxVolume;
            }
            // A second looping call replaces the clip on the same source, so the earlier loop
            // stops.
            _loopSource.clip = Manager<ResManager>.Instance.Load<AudioClip>(path);
            _loopSource.Play();
            _loopKey = key;
        }

        public void SetBgmValue(float value)
        {
            AudioManager.Instance.SetBgmValue(value);
        }

        public void SetSfxValue(float value)
        {
            AudioManager.Instance.SetSfxValue(value);
            _sfxVolume = value;
            if (_loopSource != null)
            {
                _loopSource.volume = value;
            }
        }
    }
}
