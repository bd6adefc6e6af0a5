/*
 * Wires the settings modal's music, sounds and vibration toggles to the game manager's audio and
 * vibration managers, then sets each toggle from the stored player preferences. Start caches the
 * game manager singleton, and Initialize, the override called through the generic modal
 * initializer, does all the wiring. Initialize does nothing if Start has not yet cached the
 * manager. Switching music on chooses between the regular track and an alternative track by the
 * current scene name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using com.lantavik.ui;

namespace com.lantavik.travelchef
{
    public class TCSettingsModal : GenericModalInitializer
    {
        [Header("DO NOT SET ----------------------")]
        public TravelChefGameManager gameManager;

        public GenericToggle musicToggle;
        public GenericToggle soundsToggle;
        public GenericToggle vibrationToggle;
        public GameObject vibrationGO;

        void Start()
        {
            gameManager = TravelChefGameManager.instance;
        }

        public override void Initialize()
        {
            // Initialize can run before Start has cached the singleton; in that case no listener
            // is attached and no toggle state is applied.
            if (gameManager == null)
            {
                return;
            }
            vibrationGO.SetActive(true);

            // The track depends on the scene loaded when the toggle is switched on. Scenes whose
            // name contains "World" get the alternative track "jungleMusic", and every other scene
            // gets the regular music.
            musicToggle.onSwitchOn.AddListener(delegate
            {
                if (!gameManager.loaderManager.currentSceneName.Contains("World"))
                {
                    gameManager.audioManager.SetMusic(true, false);
                }
                else
                {
                    gameManager.audioManager.SetAlternativeMusic(true, "jungleMusic", false);
                }
            });
            // Switching music off always goes through SetMusic, even when the alternative track
            // was the one playing.
            musicToggle.onSwitchOff.AddListener(delegate
            {
                gameManager.audioManager.SetMusic(false, false);
            });

            // The saved setting is applied only after both listeners are attached to the toggle.
            // Sounds and vibration below follow the same order.
            if (gameManager.GetPlayerPrefs().musicSetting)
            {
                musicToggle.DoSwitchOn();
            }
            else
            {
                musicToggle.DoSwitchOff();
            }

            soundsToggle.onSwitchOn.AddListener(delegate
            {
                gameManager.audioManager.SetSounds(true, false);
            });
            soundsToggle.onSwitchOff.AddListener(delegate
            {
                gameManager.audioManager.SetSounds(false, false);
            });

            if (gameManager.GetPlayerPrefs().soundsSetting)
            {
                soundsToggle.DoSwitchOn();
            }
            else
            {
                soundsToggle.DoSwitchOff();
            }

            vibrationToggle.onSwitchOn.AddListener(delegate
            {
                gameManager.vibrationManager.SetVibration(true);
            });
            vibrationToggle.onSwitchOff.AddListener(delegate
            {
                gameManager.vibrationManager.SetVibration(false);
            });

            if (gameManager.GetPlayerPrefs().vibrationSetting)
            {
                vibrationToggle.DoSwitchOn();
            }
            else
            {
                vibrationToggle.DoSwitchOff();
            }
        }
    }
}
