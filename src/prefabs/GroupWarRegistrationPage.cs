/*
 * Group war registration page. It shows either a register button or, once a member has registered
 * the group, who did it and at what time, together with an unregister button. Refresh runs when
 * Group.Changed fires while the page is enabled, and after each register or unregister request
 * completes. It hides the window when the user has no group or the group already has a war.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class GroupWarRegistrationPage : Page
	{
		public Button registerButton;
		public Button unregisterButton;
		public Logo logo;
		public Text regText;
		
		public override string GetTitle()
		{
			return Models.i18n.Get("groupSectorTitle");
		}

		private void OnEnable()
		{
			// Subscribed only while enabled and removed in OnDisable, so a disabled page keeps no
			// handler on the static event.
			Group.Changed += OnGroupChanged;
		}

		private void OnDisable()
		{
			Group.Changed -= OnGroupChanged;
		}
		
		private void Refresh()
		{
			if (!Models.user.hasGroup)
			{
				Window.Hide();
				return;
			}
			
			if (Models.group.groupWar != null)
			{
				Window.Hide();
				return;
			}
			
			var reg = Models.group.groupWarRegistration;
			if (reg == null)
			{
				// With no registration, register shows only if CanRegisterForGroupWar passes, and
				// the member text panel is hidden.
				unregisterButton.SetActive(false);
				registerButton.SetActive(Models.group.CanRegisterForGroupWar());
				regText.transform.parent.gameObject.SetActive(false);
			} else
			{
				// The registrant's name and local registration time are bolded and colored inside
				// the translated text.
				regText.text = Models.i18n.Get("groupWar.registration.memberText",
					"name", reg.member.name.Bold().Color("#01ADEFFF"),
					"time", reg.dt.ToLocalTime().ToString("t").Bold().Color("#00AA3DFF"));
				
				registerButton.SetActive(false);
				unregisterButton.SetActive(Models.group.CanUnregisterFromGroupWar());
				regText.transform.parent.gameObject.SetActive(true);
				logo.SetData(reg.member);
			}
		}

		public void OnRegisterClick()
		{
			// A failed check shows the translated error and sends no request.
			if (!Models.group.CanRegisterForGroupWar())
			{		
				Dialog.Error(Models.i18n.Get("groupWar.registration.errMinMembers"));
				return;
			}
			
			// The page refreshes in the request callback to show the new registration state.
			var register = new RegisterForGroupWar(new ActionButton(registerButton));
			register.Run(result =>
			{
				Refresh();
			});
		}

		public void OnUnregisterClick()
		{
			var unregister = new UnregisterFromGroupWar(new ActionButton(unregisterButton));
			unregister.Run(result =>
			{
				Refresh();
			});
		}

		public void OnGroupChanged()
		{
			Refresh();
		}
	}
}
