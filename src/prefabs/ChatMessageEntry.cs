/*
 * Fills one chat row from a Message and offers reporting it. A report first asks for confirmation,
 * then runs ReportGlobalChatMessage with the message ID and shows a done dialog when the action
 * calls back.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using drataVio.models.profiles;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	/// <summary>
	/// One message in the chat window; a global message of another player can be reported.
	/// </summary>
	public class ChatMessageEntry : MonoBehaviour {
		public Logo writerIcon;
		public Text nameAndDate;
		public Text message;
		public Button reportButton;

		Message _msg;

		public void Init(Message msg) {
			_msg = msg;
			writerIcon.SetData(msg.writer, true);
			// Converted to local time; "d" and "t" give the short date and short time of the
			// current culture.
			var dt = msg.dt.ToLocalTime();
			nameAndDate.text = msg.writer.name + ", " + dt.ToString("d") + ", " + dt.ToString("t");
			message.text = msg.message;
			var user = msg.writer as IUserProfile;
			// A writer that is not an IUserProfile counts as another player and can be reported.
			reportButton.SetActive(msg.chatType == Chat.CHANNEL_GLOBAL && !(user != null && user.IsMyUser()));
		}

		public void OnReportClick() {
			Sound.BUTTON.Play();
			// The local copy keeps the message of the click for the callbacks, even if Init later
			// refills this entry.
			Message msg = _msg;
			Dialog.YesNo(Models.i18n.Get("chat.report.title"), Models.i18n.Get("chat.report.text", "name", msg.writer.name), () => {
				new ReportGlobalChatMessage(new ActionButton(reportButton), msg.messageID).Run(a => {
					Dialog.Ok(Models.i18n.Get("chat.report.title"), Models.i18n.Get("chat.report.done"));
				});
			});
		}
	}
}
