/*
 * Shows the latest messages of one chat channel in a fixed set of message bubbles. A queue capped
 * at the bubble count holds the messages: setting a channel reloads the queue from Chat, and each
 * new message for the current channel pushes out the oldest one when the queue is full. Init must
 * run before SetChannel or UpdateWith, because the queue is created there.
 */
using System.Collections.Generic;
using drataVio.core;
using drataVio.models.chat;
using UnityEngine;

namespace prefabs {
	public class InfoOverlayChatDisplay : MonoBehaviour {
	public InfoOverlayChatMessage[] messages;

	/// <summary>
	/// "NONE" marks a display that has not been given a channel yet; InfoOverlay checks for it.
	/// </summary>
	string _currentChannel = "NONE";
	Queue<Message> _messages;

	public string channel { get { return _currentChannel; } }

	public void Init () {
		_messages = new Queue<Message>(messages.Length);
	}

	public void Show () {
		gameObject.SetActive(true);
	}
	public void Hide () {
		gameObject.SetActive(false);
	}

	public void SetChannel (string channelName) {
		_currentChannel = channelName;
		InitChannel();
	}
	public bool IsChannel (string channelName) {
		return _currentChannel == channelName;
	}

	public void UpdateWith (Message msg) {
		if(msg.chatType != _currentChannel) return;
		// For example, with 4 bubbles and 4 messages queued, the oldest is dropped so the count
		// stays at 4.
		if(_messages.Count == messages.Length) {
			_messages.Dequeue(); // kick out the oldest one
		}
		_messages.Enqueue(msg);
		ModelToDisplay();
	}

    void InitChannel () {
    	_messages.Clear();
    	IEnumerable<Message> initialMessages = Chat.GetChannelMessages(_currentChannel, messages.Length);
    	foreach(Message msg in initialMessages) {
    		_messages.Enqueue(msg);
    	}
        ModelToDisplay();
    }

	void ModelToDisplay () {
		int i = 0;
		// A queue enumerates oldest first, so bubble 0 gets the oldest queued message.
		foreach(Message msg in _messages) {
			InfoOverlayChatMessage chatBubble = messages[i];
			chatBubble.SetActive(true);
			chatBubble.Init(msg);
			i++;
		}
		// hide leftovers
		for( ; i < messages.Length; i++) {
			InfoOverlayChatMessage chatBubble = messages[i];
			chatBubble.SetActive(false);
		}
	}

	public void OnOpenChatWindowClick () {
		scene.audio.Sound.BUTTON.Play();
		Window.Show("chat." + _currentChannel);
	}
}
}
