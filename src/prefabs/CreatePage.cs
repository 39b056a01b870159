/*
 * Form for founding a group, with localized captions, name, tag and profile text inputs, and a
 * logo builder that gets a random logo each time the page is enabled. Submitting first checks the
 * user's right to create a group, then the trimmed name length, then the trimmed tag length, and
 * shows an error dialog at the first failure. Otherwise it runs CreateGroup with the untrimmed
 * profile text and switches to the group screen when the action completes.
 */
namespace prefabs
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;

	using drataVio.models;
	using drataVio.core.actions;

	public class CreatePage : MonoBehaviour
	{
		public Text nameCaption;
		public Text tagCaption;
		public Text profileTextCaption;
		public Text submitCaption;

		public InputField nameInput;
		public InputField tagInput;
		public InputField profileTextInput;
		public Button createButton;
		public LogoBuilderPage logo;

		private void OnEnable()
		{
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
			InitRandomLogo();
		}

		private void OnDisable()
		{
			// Unsubscribing keeps a disabled page from reacting to language changes.
			ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
		}

		private void OnLocalizationChanged()
		{
			nameCaption.text = Models.i18n.Get("group.create.name");
			tagCaption.text = Models.i18n.Get("group.create.tag");
			profileTextCaption.text = Models.i18n.Get("group.create.profileText");
			submitCaption.text = Models.i18n.Get("group.create.submit");
		}

		public void OnSubmitClick()
		{
			if (!Models.user.CanCreateGroup())
			{
				Dialog.Error(Models.i18n.Get("group.create.rankError"));
				return;
			}

			var groupName = nameInput.text.Trim();
			var groupTag = tagInput.text.Trim();

			if (groupName.Length < Group.MIN_NAME_LENGTH || groupName.Length > Group.MAX_NAME_LENGTH)
			{
				Dialog.Error(Models.i18n.Get("group.create.nameLengthError"));
				return;
			}

			if (groupTag.Length < Group.MIN_TAG_LENGTH || groupTag.Length > Group.MAX_TAG_LENGTH)
			{
				Dialog.Error(Models.i18n.Get("group.create.tagLengthError"));
				return;
			}

			var action = new CreateGroup(new ActionButton(createButton), groupName, groupTag, profileTextInput.text, logo.GetCurrentImage());
			action.Run(delegate { Fullscreen.Show("group"); });
		}

		private void InitRandomLogo()
		{
			var random = new System.Random();
			// Random.Next excludes its upper bound, so this gives background 1–3, middle 1–2 and
			// foreground 1–27 in the builder's dotted format, for example "2.1.15".
			var randomImage = random.Next(1, 4) + "." + random.Next(1, 3) + "." + random.Next(1, 28);
			logo.SetImage(randomImage);
		}
	}
}
