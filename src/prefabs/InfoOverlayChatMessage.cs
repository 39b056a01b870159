/*
 * Fills one chat bubble with the writer's logo, with its avatar frame hidden, and a text made of
 * the writer's name, coloured and enlarged, followed by the message.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.chat;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class InfoOverlayChatMessage : MonoBehaviour {

		public const string USERNAME_COLOR = "#DEB530FF";

		public Logo logo;
		public Text msg;

		public void Init (Message msg) {
			logo.SetData(msg.writer, true);
			logo.transform.GetComponentInChildren<AvatarLogo>().frame.SetActive(false);
			this.msg.text = (msg.writer.name + ": ").Color(USERNAME_COLOR).Size(40) + msg.message;
		}
	}
}
