/*
 * Drives the game's view stack through its public entry points and checks the stack and the HUD's
 * visibility after each change. Both tests share one running game through the "game" collection.
 * Each test brings the stack back to two entries with the town on top, so the other test starts
 * from the same point. Waits for animations poll through the fixture rather than advancing a fixed
 * number of frames.
 */
using System;
using System.Linq;
using Xunit;
using drataVio.map;
using drataVio.town;
using prefabs;
using scene;
using scene.transitions;
using scene.ui;

namespace Game.Tests
{
    // Job 28: the view stack and its transitions, the map toggle, back.
    [Collection("game")]
    public class NavigationTests
    {
        /// <summary>
        /// Polls `done` through the shared fixture for up to `seconds` (10 by default) and returns
        /// whether it became true in time.
        /// </summary>
        private static bool Until(Func<bool> done, float seconds = 10f) => GameFixture.Until(done, seconds);

        [Fact]
        public void MapToggleSwapsTownAndMapAndEntersAnUpdatedEntry()
        {
            var game = GameController.instance;
            var hud = UiController.headUpDisplay;
            var toMap = hud.main.GetComponentsInChildren<ToggleMapButton>().Single();
            // Calls the click handler directly, so the test does not depend on input events
            // reaching the button.
            toMap.OnClick();
            Assert.True(game.map.IsActive());
            Assert.False(game.town.IsActive());
            Assert.True(hud.map.activeSelf);
            Assert.True(toMap.buttonAfterToggle.gameObject.activeInHierarchy);
            Assert.False(toMap.gameObject.activeSelf);
            // The map's default state is pushed on top, and the town's entry stays below it.
            Assert.IsType<MapController.DefaultState>(game._stateHistory.Peek());

            // the town's entry below, marked updated, is replaced by its update when the town comes back
            var updated = new TownController.DefaultState();
            // The update is registered against the town state's type while the map is shown, so it
            // can only take effect when the town state is reached again.
            game.UpdateView(updated, typeof(TownController.DefaultState));
            toMap.buttonAfterToggle.OnClick();
            Assert.Same(updated, game._stateHistory.Peek());
            Assert.IsType<MapController.DefaultState>(game._stateHistory.Last());
            // Two entries after the toggle back means the town's entry was replaced, not pushed a
            // second time.
            Assert.Equal(2, game._stateHistory.Count);
            Assert.True(game.town.IsActive());
            Assert.False(game.map.IsActive());
            Assert.False(hud.map.activeSelf);
            Assert.True(toMap.gameObject.activeSelf);
        }

        [Fact]
        public void ViewStackPansAndFadesToAStateAndBack()
        {
            var game = GameController.instance;
            var hud = UiController.headUpDisplay;
            var camera = game.town.GetCamera();
            // A view change counts as finished only when the camera has stopped panning and the
            // screen fader is hidden again, because a fade also changes the view.
            bool Settled() => !camera.IsAnimating() && !camera.screenFader.gameObject.activeSelf;

            // the HUD's defense button pans; an update made meanwhile is entered when the pan ends
            hud.main.middleLeft.OnDefenseClick();
            // The pan runs over several frames, so the update below lands while it is still going.
            Assert.True(camera.IsAnimating());
            var updated = new TownController.BattleDefenseState();
            game.UpdateView(updated, typeof(TownController.BattleDefenseState));
            // Polling is needed because the new top entry is set only when the pan ends.
            Assert.True(Until(() => game._stateHistory.Peek() == updated && Settled()));
            Assert.Equal(TownCameraController.STATE_BATTLE_DEFENSE.position, camera.camera.transform.localPosition);
            Assert.True(hud.battleDefence.activeSelf);
            Assert.False(hud.main.gameObject.activeSelf);

            game.OnLastViewPanClick();
            // A count of two means the battle defense entry was popped and nothing else was.
            Assert.True(Until(() => game._stateHistory.Count == 2 && Settled()));
            Assert.True(hud.main.gameObject.activeSelf);
            Assert.False(hud.battleDefence.activeSelf);

            // a fade: the screen darkens, the view changes, it clears
            Transitions.FadeTo(new TownController.BattleDefenseState());
            // The fader turns on at once, before the view has changed.
            Assert.True(camera.screenFader.gameObject.activeSelf);
            Assert.True(Until(() => game._stateHistory.Peek() is TownController.BattleDefenseState && Settled()));
            Assert.True(hud.battleDefence.activeSelf);

            // back at once, and no further than the town
            game.OnLastViewInstantClick();
            // The second call finds only the town and the map below it, so the stack stays at two
            // entries.
            game.OnLastViewInstantClick();
            Assert.IsType<TownController.DefaultState>(game._stateHistory.Peek());
            Assert.Equal(2, game._stateHistory.Count);
            Assert.True(hud.main.gameObject.activeSelf);
        }
    }
}
