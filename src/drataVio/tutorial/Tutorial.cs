/*
 * Static registry of the tutorial steps, built lazily on first use and keyed by each step's
 * stepName. Every public accessor goes through Step, which builds the registry if needed and
 * throws on an unknown name. The same step instance is returned on every call, so any state it
 * holds is shared. Reset deletes each registered name from local storage but leaves the user
 * model's tutorial list untouched, so IsCompleted may still report true afterwards.
 */
using System.Collections.Generic;
using System;
using drataVio.core;

namespace drataVio.tutorial
{
	class Tutorial
	{
		private static bool _initialized = false;
		private static Dictionary<string, ATutorialStep> _steps;

		private static void Init()
		{
			if (_initialized)
				return;

			// Keys must be distinct: a repeated stepName makes the collection initializer's Add
			// throw ArgumentException.
			_steps = new Dictionary<string, ATutorialStep>
			{
				{ GroupWarSectorSolo.stepName         , new GroupWarSectorSolo() },
				{ GroupWarSectorGrouped.stepName      , new GroupWarSectorGrouped() },
				{ ShopHint.stepName 	              , new ShopHint() },
				{ EnergyHint.stepName	              , new EnergyHint() },
				{ NoShootingRangeHint.stepName	      , new NoShootingRangeHint() },
				{ TrainingHint.stepName				  , new TrainingHint() },
				{ OutpostHint.stepName		          , new OutpostHint() },
				{ OutpostAvailableHint.stepName		  , new OutpostAvailableHint() },
				{ TelegraphReadyHint.stepName	      , new TelegraphReadyHint() },
				{ GroupNoTelegraphHint.stepName	      , new GroupNoTelegraphHint() },
				{ PVPHint.stepName					  , new PVPHint() },
				{ AvatarHint.stepName                 , new AvatarHint() },
				{ ProfileHint.stepName                , new ProfileHint() }
			};

			_initialized = true;
		}

		private static ATutorialStep Step(string stepName)
		{
			Init();

			// Checked lookup, so an unregistered name fails with a message naming it instead of a
			// KeyNotFoundException.
			if (!_steps.ContainsKey(stepName))
				throw new Exception("illegal tutorial step called: " + stepName);

			return _steps[stepName];
		}

		public static void Reset()
		{
			Init();
			// Only storage keys are deleted; the dictionary and its step objects stay in place.
			foreach(KeyValuePair<string, ATutorialStep> step in _steps)
			{
				// remove from local storage
				DataStore.DeleteKey(step.Key);
			}
		}

		/// <summary>
		/// Each accessor below returns the one registered step for its stepName.
		/// </summary>
		public static ATutorialStep GroupWarSectorSoloStep()
		{
			return Step (GroupWarSectorSolo.stepName);
		}

		public static ATutorialStep GroupWarSectorGroupedStep()
		{
			return Step (GroupWarSectorGrouped.stepName);
		}
		public static ATutorialStep ShopStep()
		{
			return Step (ShopHint.stepName);
		}

		public static ATutorialStep EnergyStep()
		{
			return Step (EnergyHint.stepName);
		}

		public static ATutorialStep NoShootingRangeStep()
		{
			return Step(NoShootingRangeHint.stepName);
		}

		public static ATutorialStep TrainingStep()
		{
			return Step (TrainingHint.stepName);
		}

		public static ATutorialStep OutpostStep()
		{
			//Outpost Hint
			return Step(OutpostHint.stepName);
		}

		public static ATutorialStep OutpostAvailableStep()
		{
			return Step(OutpostAvailableHint.stepName);
		}

		public static ATutorialStep TelegraphReadyStep()
		{
			return Step (TelegraphReadyHint.stepName);
		}

		public static ATutorialStep GroupNoTelegraphStep()
		{
			return Step(GroupNoTelegraphHint.stepName);
		}

		public static ATutorialStep PVPStep()
		{
			return Step(PVPHint.stepName);
		}

        public static ATutorialStep AvatarStep()
        {
            return Step(AvatarHint.stepName);
        }

        public static ATutorialStep ProfileStep()
        {
            return Step(ProfileHint.stepName);
        }
    }
}
