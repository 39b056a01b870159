using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.chat;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	/// <summary>
	/// The chat window of one channel, opened as "chat." plus the channel: the channel's history, kept
	/// current by the chat's broadcasts, and a line to send. A sent message comes back as a broadcast.
	/// </summary>
	public class ChatPage : Page {
		public GameObject messageList;
		public ChatMessageEntry messagePrefab;
		public InputField input;
		public Button sendButton;

		string _channel;
		GOPool<ChatMessageEntry> _messages;

		void Awake() {
			_messages = GOPool.Create(messagePrefab);
		}

		void OnEnable() {
			Chat.OnBroadcast += OnBroadcast;
		}

		void OnDisable() {
			Chat.OnBroadcast -= OnBroadcast;
		}

		public override string GetTitle() {
			return Models.i18n.Get("chat.channel." + _channel);
		}

		public override void Show(string tag) {
			_channel = tag.Substring(tag.IndexOf('.') + 1);
			base.Show(tag);
			input.text = string.Empty;
			OnInputValueChanged();
			Refresh();
		}

		void Refresh() {
			_messages.Mark();
			foreach (Message msg in Chat.GetChannelMessages(_channel)) {
				_messages.AddTo(messageList).Init(msg);
			}
			_messages.Trim();
		}

		void OnBroadcast(Message msg) {
			if (msg.chatType == _channel) {
				Refresh();
			}
		}

		public void OnInputValueChanged() {
			sendButton.interactable = !string.IsNullOrEmpty(input.text);
		}

		public void OnSendClick() {
			Sound.BUTTON.Play();
			if (string.IsNullOrEmpty(input.text)) return;
			new SendChatMessage(new ActionButton(sendButton), _channel, input.text).Run(a => {
				input.text = string.Empty;
				OnInputValueChanged();
			});
		}
	}
}
