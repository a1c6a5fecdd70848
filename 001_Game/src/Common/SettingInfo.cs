/*
 * Loads the sound-effect and music volumes from PlayerPrefs when the singleton is first used,
 * defaulting each to 1, and writes each back when it changes.
 */
using UnityEngine;
using Framework.Data;

namespace Game.Common
{
    public class SettingInfo
    {
        const string KEY_SFX = "KEY_SFX";
        const string KEY_BGM = "KEY_BGM";

        public NotifyData<float> sfxValue;
        public NotifyData<float> bgmValue;

        static SettingInfo instance;
        public static SettingInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingInfo();
                }
                return instance;
            }
        }

        private SettingInfo()
        {
            // When the key is absent, the default 1 is written at once so the key exists from then
            // on. Handlers are attached only after loading, so the load itself does not trigger a
            // second save.
            if (!PlayerPrefs.HasKey(KEY_SFX))
            {
                sfxValue.Value = PlayerPrefs.GetFloat(KEY_SFX, 1f);
                OnSfxChange(sfxValue.Value);
            }
            else
            {
                sfxValue.Value = PlayerPrefs.GetFloat(KEY_SFX, 1f);
            }
            sfxValue.OnDataChange += OnSfxChange;

            if (!PlayerPrefs.HasKey(KEY_BGM))
            {
                bgmValue.Value = PlayerPrefs.GetFloat(KEY_BGM, 1f);
                OnBgmChange(bgmValue.Value);
            }
            else
            {
                bgmValue.Value = PlayerPrefs.GetFloat(KEY_BGM, 1f);
            }
            bgmValue.OnDataChange += OnBgmChange;
        }

        void OnSfxChange(float value)
        {
            PlayerPrefs.SetFloat(KEY_SFX, value);
        }

        void OnBgmChange(float value)
        {
            PlayerPrefs.SetFloat(KEY_BGM, value);
        }
    }

}
