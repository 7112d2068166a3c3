/*
 * Drives the splash screen. Once the logic scene is loaded, it runs the startup steps, advances a
 * progress slider and status text, then swaps the splash scene for the UI scene. If the fixup step
 * throws, the error is logged, a critical startup dialog is shown and the swap never happens.
 */
using System;
using I2.Loc;
using CalraTo;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.Scene
{
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Slider = UnityEngine.UI.Slider;

    public class SceneSplashLoading : MonoBehaviour
    {
        [SerializeField] private Slider Slider;
        [SerializeField] private Text _loadingStatus;
        private string _uiSceneToLoad = SceneNames.DesktopScene;
        public void Start()
        {
            Slider.value = 0;
            // The maximum covers the localization importer's loading tasks plus the two Progress
            // calls in StartupProcess.
            Slider.maxValue = (LocalizeLanguageImporter.TotalLoadingTasks + 2);
            SceneHelper.EnsureLogicSceneLoaded(StartupProcess);
        }

        private async void StartupProcess()
        {
            await new WaitForUpdate();
            Progress((int)Slider.value, (int)Slider.maxValue, ScriptLocalization.common.loading);

            await new WaitForSeconds(1);
            
         

            try{
            // Preload failures are swallowed so that startup continues.
            AssemblyPreloader.Init();
            }catch{}

            try{
            await AppFixups.Fixup();
            } 
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                ApplicationDialogues.ShowCriticalStartupError(e, -1, null);
                return;
            }
            
            LocalizationManager.InitializeIfNeeded();
            CanvasController.Get()?.FadeIn(0.25f);
            await new WaitForSeconds(0.25f); //wait for any fades to start

            Progress((int)Slider.value, (int)Slider.maxValue, ScriptLocalization.common.loading);
            
            SceneSwap();
        }

        private void SceneSwap()
        {
            // During the swap the slider shows the value at swap start plus the load progress. For
            // example, 2 + 0.5 gives 2.5.
            var current = Slider.value;
            SceneHelper.ActiveSceneSwapDeterminator(
                loadSceneName : _uiSceneToLoad,
                unloadSceneName: SceneNames.SplashLoader,
                (operation => Slider.value = current + operation.progress)
                , (sceneLoadedName => { })
                , (sceneUnloadedName => {}));
        }
        
        /// <summary>
        /// The current and total arguments are ignored. Each call advances the slider by exactly
        /// one and replaces the status text.
        /// </summary>
        void Progress(int current, int total, string msg)
        {
            Slider.value++;
            _loadingStatus.text = msg;
        }
    }
}
