/*
 * Drives a collapsible overlay that shows either a preview of one chat channel or the tracked
 * quest, and switches between the two. On enable it picks a first channel once, group if the user
 * has one and global otherwise, and it subscribes to group, user, global-chat-setting and
 * broadcast events, which it unsubscribes on disable. Incoming broadcasts go to the chat display,
 * and group messages also drive a notification icon and an animated arrow on the switch button.
 * Whether the overlay is open is read from its transform's height, not stored.
 */
using System.Linq;
using drataVio.core;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.types;
using scene.ui;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class InfoOverlay : MonoBehaviour {

		public Text header;
		public GameObject inactivePane;
		public Button reactivateButton;

		public InfoOverlayChatDisplay chatDisplay;
		public QuestTracker questTracker;

		public Image mcNotification;

		public Animator switchButton;

		void OnEnable () {
			// "NONE" is the chat display's starting channel, so Init and the first channel choice
			// happen only on the first enable; later enables keep the channel already set.
			if(chatDisplay.IsChannel("NONE")) {
				chatDisplay.Init();
				if(Models.user.hasGroup) {
					SwitchToChannel("group");
				} else {
					SwitchToChannel("global");
				}
			}

			Group.Changed += OnGroupChanged;
			User.Changed += OnUserChanged;
			Settings.CHAT_GLOBAL.Changed += OnChatGlobalChanged;
			// Called once directly so the inactive pane matches the current setting without
			// waiting for a change event.
			OnChatGlobalChanged(Settings.CHAT_GLOBAL.IsEnabled());
			Chat.OnBroadcast += OnBroadcast;
		}
		void OnDisable () {
			Group.Changed -= OnGroupChanged;
			User.Changed -= OnUserChanged;
			Settings.CHAT_GLOBAL.Changed -= OnChatGlobalChanged;
			Chat.OnBroadcast -= OnBroadcast;
		}
		void OnUserChanged () {
			Refresh();
		}
		void OnGroupChanged () {
			// Leaving a group while its channel is showing falls back to global before Refresh
			// redraws the view.
			if(chatDisplay.IsChannel("group") && !Models.user.hasGroup) {
				SwitchToChannel("global");
			}
			Refresh();
		}
		void Refresh () {
			// Redraws whichever view is currently active so its header and content follow the
			// changed model.
			if(chatDisplay.isActiveAndEnabled) {
				SwitchToChannel(chatDisplay.channel);
			} else {
				SwitchToTracker();
			}
		}

		void OnChatGlobalChanged (bool isEnabled) {
			inactivePane.SetActive(chatDisplay.IsChannel("global") && !isEnabled);
		}

		void SwitchToChannel (string channelName) {
			questTracker.Hide();
			chatDisplay.Show();
			chatDisplay.SetChannel(channelName);
			header.text = Models.i18n.Get("chat.channel."+channelName);
			// The pane covers global chat while that setting is off; OnJoinGlobalClick turns the
			// setting on.
			inactivePane.SetActive(channelName == "global" && !Settings.CHAT_GLOBAL.IsEnabled());
			// Showing group chat clears both group indicators.
			if(chatDisplay.IsChannel("group")) {
				SetMCNotifications(false, false);
			}
		}
		void SwitchToTracker () {
			User.UserQuest quest = Models.user.GetTrackedQuest();
			// With no tracked quest, the tracker is not shown and global chat takes its place.
			if(quest == null) {
				SwitchToChannel("global");
				return;
			}
			chatDisplay.Hide();
			int numComplete = quest.objectives.Count(x => x.completed);
			int maxComplete = quest.objectives.Count();
			// For example, 2 completed objectives out of 5 gives a header of "Title (2/5)".
			header.text = quest.GetCon().GetTitle() + " ("+numComplete+"/"+maxComplete+")";
			questTracker.Show();
			questTracker.SetData(quest);
		}

		void OnBroadcast (Message msg) {
			if(msg.chatType == "group") {
				bool shouldBeUpToDate = chatDisplay.isActiveAndEnabled;
				bool groupChatIsOpen = chatDisplay.IsChannel("group");
				// On a closed overlay the icon turns on and the arrow off; on an open one the icon
				// turns off and the arrow turns on unless group chat is the visible view. The
				// message is passed on in every case, and UpdateWith drops it if it is not for the
				// current channel.
				SetMCNotifications(!IsOpen(), (!shouldBeUpToDate || !groupChatIsOpen) && IsOpen());
			}
			chatDisplay.UpdateWith(msg);
		}

		public void SwitchSection () {
			// The cycle runs from global to group when a group exists, otherwise to the tracker if
			// it is hidden, and from the tracker back to global.
			if(chatDisplay.IsChannel("global") && Models.user.hasGroup) {
				SwitchToChannel("group");
			} else if(!questTracker.isActiveAndEnabled) {
				SwitchToTracker();
			} else if(questTracker.isActiveAndEnabled) {
				SwitchToChannel("global");
			}
		}

        public void OpenChatWindow () {
        	Window.Show("chat." + chatDisplay.channel);
        }

		// input

		public void OnJoinGlobalClick () {
			scene.audio.Sound.BUTTON.Play();
			Settings.CHAT_GLOBAL.SetValue(true);
			SwitchToChannel("global");
        }
		public void OnSwitchSectionClick () {
			scene.audio.Sound.BUTTON.Play();
			SwitchSection();
        }
		public void OnToggleClick () {
			scene.audio.Sound.BUTTON.Play();
			ToggleOverlay();
        }

    	public void ToggleOverlay () {
        	Animator animator = GetComponent<Animator>();
        	if(IsOpen()) {
				animator.Play("close");
				// Closing carries a pending arrow over as the icon on the closed overlay.
				SetMCNotifications(switchButton.GetBool("animate"), false);
			} else {
				bool shouldBeUpToDate = chatDisplay.isActiveAndEnabled;
				bool groupChatIsOpen = chatDisplay.IsChannel("group");
				// Opening turns a visible icon into the arrow, unless group chat is already the
				// visible view.
				SetMCNotifications(false, mcNotification.gameObject.activeSelf && (!groupChatIsOpen || !shouldBeUpToDate));
			    animator.Play("open");
			}
		}
		public void SetOpen () {
			scene.ui.UiController.headUpDisplay.buildingMenu.AdjustPositionToOpenInfoOverlay();
		}
		public void SetClosed () {
			scene.ui.UiController.headUpDisplay.buildingMenu.AdjustPositionToClosedInfoOverlay();
		}

		public void SetMCNotifications (bool enableIcon, bool enableArrow) {
			// Without a group, neither indicator is shown, whatever the caller asks for.
			enableIcon = enableIcon && Models.user.hasGroup;
			enableArrow = enableArrow && Models.user.hasGroup;
			mcNotification.SetActive(enableIcon);
			switchButton.SetBool("animate", enableArrow);
		}

		public bool IsOpen () {
			// The overlay counts as open above y = 0, so this test depends on where the "open" and
			// "close" animations leave the transform.
			return transform.position.y > 0;
		}
	}
}
