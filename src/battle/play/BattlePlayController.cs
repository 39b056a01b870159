/*
 * Replays a battle received from the server on the field. SetData stores the result, places both
 * sides' units and sends them to their first-stage positions. It then runs a BattlePlay chain: a
 * one-second wait, a wait for every unit to arrive, the shooting turns with stage moves, three
 * more seconds, and a wait until the battle has ended on the server, after which the report screen
 * opens. A PromiseTimer created in OnEnable and ticked in Update drives every wait. Battle report
 * events swap in fresh data for the same battle while this runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.core.serverEvent;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using RSG.Promises;
using scene.audio;
using prefabs;

namespace battle.play
{
	public class BattlePlayController : MonoBehaviour
	{
		[Serializable]
		public class StagePositions
		{
			public PositionController[] stages;
		}

		/// <summary>
		/// Holds one replay of the given turns; _stageIndex counts the stage switches done so far
		/// and picks the spots units run to.
		/// </summary>
		private class BattlePlay
		{
			private const float BATTLE_SUBTURN_SEC = 2.5f;

			private readonly BattlePlayController _controller;
			private readonly GetBattleInfo.TurnStruct[] _turns;
			private int _stageIndex;

			public BattlePlay(BattlePlayController controller, GetBattleInfo.TurnStruct[] turns)
			{
				_controller = controller;
				_turns = turns;
				_stageIndex = 0;
			}

			public IPromise Run()
			{
				return _controller._promiseTimer.WaitFor(1f).Then(WaitForUnitsToReachPositions).Then(GenerateBattleTurnSequence)
					.Then(_controller._promiseTimer.WaitForFunc(3f))
					.Then(WaitForBattleEnd);
			}

			/// <summary>
			/// Returns a factory rather than a promise, so the shot only starts when a sequence
			/// calls it; damage is applied after the shot animation resolves, using the shooter's
			/// unit config.
			/// </summary>
			private Func<IPromise> Shoot(UnitController shooter, UnitController target, int damage)
			{
				return () => shooter.ShootAt(target, BATTLE_SUBTURN_SEC).Then(() => {
					target.model.ApplyDamage(Models.con.units[shooter.model.type], damage);
				});
			}

			private IPromise GenerateBattleTurnSequence()
			{
				// Turns entry indexes into controllers: index n is the on-field unit whose type
				// matches the n-th unit in the config list.
				var battleUnitsByIndex = Array.ConvertAll(
					Models.con.battleUnits,
					u => _controller.battleController.battleUnits.FirstOrDefault(v => v.model.type == u.type)
				);
				var defenseUnitsByIndex = Array.ConvertAll(
					Models.con.defenseUnits,
					u => _controller.battleController.defenseUnits.FirstOrDefault(v => v.model.type == u.type)
				);

				var turnsCount = _turns.Length;
				// Stage switches follow turn 0 and turn 2 when there are enough turns: with 5
				// turns both happen (stages 1 and 2), with 3 turns only the first, and with 1 turn
				// none.
				var switchStageTurn1 = (turnsCount >= 2) ? 0 : -1;
				var switchStageTurn2 = (turnsCount >= 4) ? 2 : -1;

				var turns = new List<Func<IPromise>>(turnsCount);
				for (var i = 0; i < turnsCount; i++) {
					var turn = _turns[i];
					// Each entry reads as shooter index, target index, damage; grouping by shooter
					// makes one unit's shots play one after another while different shooters play
					// at the same time.
					var battleShoot = turn.a.GroupBy(e => e[0], e => Shoot(battleUnitsByIndex[e[0]], defenseUnitsByIndex[e[1]], e[2]));
					var defenseShoot = turn.d.GroupBy(e => e[0], e => Shoot(defenseUnitsByIndex[e[0]], battleUnitsByIndex[e[1]], e[2]));

					// This query is lazy, so the shot factories are only called when the turn's
					// own factory runs, after the previous turn has finished.
					var unitPlays = battleShoot.Concat(defenseShoot).Select(e => Promise.Sequence(e));
					if (i == switchStageTurn1 || i == switchStageTurn2) {
						// The stage switch waits until every shot of this turn is done.
						turns.Add(() => Promise.All(unitPlays).Then(SwitchStage));
					} else {
						turns.Add(() => Promise.All(unitPlays));
					}
				}

				return Promise.Sequence(turns);
			}

			private IPromise SwitchStage()
			{
				// Defenders start moving at once and attackers half a second later; the switch
				// resolves when both groups have arrived.
				_stageIndex++;
				return Promise.All(
					_controller.SwitchDefenseStage(_stageIndex),
					_controller._promiseTimer.WaitFor(0.5f)
						.Then(() => _controller.SwitchBattleStage(_stageIndex))
				);
			}

			private IPromise WaitForUnitsToReachPositions()
			{
				var battleUnits = _controller.battleController.battleUnits.Select(e => e.GetRunningPromise());
				var defenseUnits = _controller.battleController.defenseUnits.Select(e => e.GetRunningPromise());
				return Promise.All(battleUnits.Concat(defenseUnits));
			}

			private IPromise WaitForBattleEnd()
			{
				// Checked on each timer tick; the battle ends once a winner is set and its end
				// time has passed on the server clock. Throwing after 10 seconds rejects the
				// chain, which SetData turns into the timed-out dialog.
				return _controller._promiseTimer.WaitUntil((td) => {
					if (td.elapsedTime >= 10f) throw new Exception("WaitForBattleEnd() timed out");

					return _controller._battle.winner != "none" && _controller._battle.dtEnd <= App.ServerNow;
				});
			}
		}

		public ABattleController battleController;
		public Button closeButton;
		public GameObject introUserOverlay;
		public StagePositions[] battlePositions;
		public StagePositions[] defensePositions;
		public UnitUiController unitUiAttackerPrefab;
		public UnitUiController unitUiDefenderPrefab;
		public BattlePartyOverlayController opponentNamePlate;
		public BattlePartyOverlayController ownNamePlate;

		private PromiseTimer _promiseTimer;
		private GetBattleInfo.Result _battle;
		private bool _isAttacker;
		private bool _isLiveBattle;
		
		private void Awake()
		{
			// Each position group i gets config entry i for every one of its stages, so the con
			// arrays must be at least as long as the serialized arrays.
			for (var i = 0; i < battlePositions.Count(); i++)
			{
				battlePositions[i].stages.Each(p => p.SetData(Models.con.battlePositions[i]));
			}
			for (var i = 0; i < defensePositions.Count(); i++)
			{
				defensePositions[i].stages.Each(p => p.SetData(Models.con.defensePositions[i]));
			}
		}

		private void OnEnable()
		{
			// Update ticks this timer, so it must exist for as long as the component is enabled.
			_promiseTimer = new PromiseTimer();
			BattleReportEvent.On += OnBattleReportEvent;
		}

		private void OnDisable()
		{
			MusicTrack.DEFAULT.Play();
			BattleReportEvent.On -= OnBattleReportEvent;
			_promiseTimer = null;
		}

		private void Update()
		{
			_promiseTimer.Update(Time.deltaTime);
		}

		private void PlayMusic() {
			// There is no skip while the battle's end time is still ahead. Once it has passed, the
			// run-to-position duration is taken off the riff position, so the track starts that
			// much earlier.
			var skipDelay = _battle.dtEnd >= App.ServerNow ? 0f : battleController.GetUnitsRunToPositionDuration();
			var time = MusicTrack.BATTLE_RIFF_POSITION - skipDelay;
        	SoundController.PlayMusic(MusicTrack.BATTLE, time);
		}

		private void OnBattleReportEvent(BattleReportEvent e)
		{
			// Events for other battles are ignored; a match replaces the whole result, which is
			// how WaitForBattleEnd sees the winner and end time change.
			if (_battle.battleID != e.battle.battleID) return; // wrong event
				_battle = e.battle;
		}


		public void SetData(GetBattleInfo.Result battle)
		{
			_battle = battle;
			_isAttacker = ((IUserProfile)_battle.attacker).userID == Models.user.userID;
			// Live means no winner yet or an end time still in the future.
			_isLiveBattle = _battle.winner == "none" || _battle.dtEnd > App.ServerNow;

			PlayMusic();
			SetupAttacker();
			SetupDefender();
			SetupOverlayUi();

			// Cancellation is ignored; any other rejection, including the WaitForBattleEnd
			// timeout, shows an error and leaves the scene when the dialog closes.
			new BattlePlay(this, _battle.battle.turns).Run()
				.Then(OnFinishBattlePlay)
				.Catch(ex => {
					if (ex is PromiseCancelledException) return;
					Dialog.Error(Models.i18n.Get("battleTimedOut"), () => {
						_isLiveBattle = false;
						scene.transitions.Transitions.BackInstant();
					});
				});
		}

		private void SetupAttacker()
		{
			// Party type follows the viewer's side: the attacking team is Attacker only when the
			// current user attacked.
			var unitPartyType = (_isAttacker) ? BattlePartyType.Attacker : BattlePartyType.Defender;
			var unitPrefabType = battleController.GetUnitPrefabType(_battle.sectorID, _battle.attacker, false);

			foreach (var unit in _battle.battle.attacker.startUnits)
			{
				var unitModel = new UnitModel(unitPartyType, unit.Key, unit.Value);
				var unitController = battleController.PlaceBattleUnit (unitPrefabType, unitModel);
				// The team's positions map gives each unit type a position group; stage 0 is the
				// starting spot.
				var position = battlePositions[_battle.battle.attacker.positions[unitModel.type]].stages[0];

				// Attackers face the defenders' spawn point after running in; defenders face the
				// attackers' spawn.
				MoveToInitialPosition(unitController, position, battleController.defenseSpawnPoint.transform);
				unitController.RotateUiToCamera(battleController.view.GetCamera());

				var unitUiController = unitController.SetDisplayUi(unitUiAttackerPrefab);
				SetupUnitUi(unitUiController, unitModel, _battle.battle.attacker);
			}
		}

		private void SetupDefender()
		{
			var unitPartyType = (_isAttacker) ? BattlePartyType.Defender : BattlePartyType.Attacker;
			var unitPrefabType = battleController.GetUnitPrefabType(_battle.sectorID, _battle.defender, true);

			foreach (var unit in _battle.battle.defender.startUnits)
			{
				var unitModel = new UnitModel(unitPartyType, unit.Key, unit.Value);
				var unitController = battleController.PlaceDefenseUnit (unitPrefabType, unitModel);
				var position = defensePositions[_battle.battle.defender.positions[unitModel.type]].stages[0];

				MoveToInitialPosition(unitController, position, battleController.battleSpawnPoint.transform);
				unitController.RotateUiToCamera(battleController.view.GetCamera());

				var unitUiController = unitController.SetDisplayUi(unitUiDefenderPrefab);
				SetupUnitUi(unitUiController, unitModel, _battle.battle.defender);
			}
		}
			
		private void MoveToInitialPosition(UnitController unit, PositionController initialPosition, Transform target)
		{
			// The promise is ended with Done here and not returned; BattlePlay waits for arrival
			// through each unit's GetRunningPromise instead.
			unit.RunToPosition(initialPosition).Then(() => unit.TurnTo(target.transform)).Done();
		}
		
		private void SetupUnitUi(UnitUiController unitUiController, UnitModel unitModel, GetBattleInfo.BattleTeam team)
		{
			// Finished battles show full unit info; ongoing ones show the compact view.
			if (_battle.winner != "none")
				unitUiController.ShowFullInfo();
			else
				unitUiController.ShowSmallInfo();
			
			unitUiController.ShowAmount();
			unitUiController.SetData(unitModel);
			unitUiController.SetSkin(team.skin);
		}
		
		private void SetupOverlayUi()
		{
			ownNamePlate.SetData(_battle.attacker, battleController.battleUnits, true, _battle.battle.attacker.boosters);
			opponentNamePlate.SetData(_battle.defender, battleController.defenseUnits, false, _battle.battle.defender.boosters);
		}

		private IPromise OnFinishBattlePlay()
		{
			Fullscreen.Show<BattleReport>("battleReport", (p) =>
			{
				p.Init(_battle, _isLiveBattle);
				p.SetCloseAction(scene.transitions.Transitions.BackInstant);
				if (_isLiveBattle) Feedback.DiscardBattleReport(_battle.battleID);
			});
			return Promise.Resolved();
		}

		public void OnCloseClick()
		{
			_isLiveBattle = false;
			scene.transitions.Transitions.BackInstant();
		}

		public void PrepareForIntro(bool introRunning)
		{
			closeButton.interactable = !introRunning;
			introUserOverlay.SetActive(introRunning);
		}

		private IPromise SwitchBattleStage(int stageIndex)
		{
			var promises = new List<IPromise>();
			// Stage 1 pans the camera to the middle and stage 2 to the end; any other index leaves
			// it in place.
			if (stageIndex == 1)
				battleController.PanCameraToMiddle();
			else if (stageIndex == 2)
				battleController.PanCameraToEnd();

			foreach (var unit in battleController.battleUnits)
			{
				// Units marked dead should NOT be moving into new positions
				if (unit.dead) continue;

				var index = unit.position.con.position; // from CON file
				promises.Add(unit.RunToPosition (battlePositions[index].stages[stageIndex]));
			}

			return Promise.All(promises);
		}

		private IPromise SwitchDefenseStage(int stageIndex)
		{
			var promises = new List<IPromise>();
			foreach (var unit in battleController.defenseUnits)
			{
				// Units marked dead should NOT be moving into new positions
				if (unit.dead) continue;

				var index = unit.position.con.position; // from CON file
				promises.Add(unit.RunToPosition (defensePositions[index].stages[stageIndex]));
			}

			return Promise.All(promises);
		}
	}
}
