/*
 * Loads the "Game" scene additively behind a loading screen and returns a promise that resolves
 * once loading finishes. StartGameScene must follow: it makes that scene active and enables its
 * first root object. A "startLoading" flag in the data store stays set while loading and is
 * cleared on completion or quit. A flag still set when a new load begins drops the quality level
 * to 0.
 */
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using scene_ = global::scene;

namespace drataVio {
    public class SceneController : MonoBehaviour {
        public LoadingScreen loadingScreen;

        public IPromise LoadGameScene() {
          var promise = new Promise();
          StartCoroutine(DoLoadGameScene(promise));
          return promise;
        }
        IEnumerator DoLoadGameScene(IPendingPromise promise) {
          loadingScreen.Show();
          AsyncOperation asyncOp = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Additive);
          // A leftover flag means an earlier load neither finished nor reached OnApplicationQuit.
          if (core.DataStore.GetInt("startLoading", 0) > 0) {
            QualitySettings.SetQualityLevel(0);
          }
          core.DataStore.SetInt("startLoading", 1);
          while(!asyncOp.isDone) {
            // Progress is pushed to the loading screen once per frame until the operation reports
            // done.
            loadingScreen.SetProgress(asyncOp.progress);
            yield return null;
          }
          core.DataStore.DeleteKey("startLoading");
          promise.Resolve();
        }
        void OnApplicationQuit() {
          core.DataStore.DeleteKey("startLoading");
        }

        public void HideLoadingScreen() {
          loadingScreen.Hide();
        }

        /// <summary>
        /// Requires the loaded scene's first root object to start disabled and throws if it is
        /// already active. It returns the game controller's start promise.
        /// </summary>
        public IPromise StartGameScene() {
          var gameScene = SceneManager.GetSceneByName("Game");
          SceneManager.SetActiveScene(gameScene);
          // Assumes that root object index 0 is the one whose activation starts the game.
          var gameRootGameObject = gameScene.GetRootGameObjects()[0];
          if(gameRootGameObject.activeSelf) {
            throw new System.InvalidOperationException("GameController is allready enabled - please disable GameController in Game.scene");
          } else {
            gameRootGameObject.SetActive(true);
          }
          return scene_.GameController.startPromise;
        }
    }
}
