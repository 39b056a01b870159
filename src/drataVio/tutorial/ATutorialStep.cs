/*
 * Base for tutorial steps: Complete records the step name in the user's tutorial list and in local
 * storage, and sends a tutorialComplete action even when the step was already recorded.
 * IsCompleted accepts either record.
 */
using System;
using drataVio.models;
using drataVio.core;
using drataVio.core.actions;

namespace drataVio.tutorial
{
	public abstract class ATutorialStep
	{
		protected string name { get; set; }

		public string text { get; protected set; }

        public bool useFemaleSpeaker { get; protected set; }

        public bool noSound { get; protected set; }

        public virtual bool Init()
		{
			return true;
		}

		public virtual void Complete()
		{
			if (!Models.user.tutorial.Contains (name)) {
				Models.user.tutorial.Add (name);
				DataStore.SetInt(name, 1);
			}

            new ModifyUserSystem("tutorialComplete", name).Run();
		}

		public bool IsCompleted()
		{
			return Models.user.tutorial.Contains(name) || DataStore.GetInt(name, 0) == 1;
		}
	}
}
