/*
 * Plain text feedback that runs an optional callback each time the object is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using scene.audio;

namespace prefabs {

public sealed class MessageFeedback : AbstractFeedback {

    public Text text;

    private Action _callback;

    private void OnEnable() {
        if (_callback != null) {
            _callback();
        }
    }

    /// <summary>
    /// Call this before the object is enabled, or the callback will not run on that showing. A null
    /// callback is skipped.
    /// </summary>
    public void SetData(string message, Action callback) {
        text.text = message;
        _callback = callback;
    }

}
}
