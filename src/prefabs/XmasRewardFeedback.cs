/*
 * Shows a Christmas-event reward. The event's class and type pick a sprite and a localized text,
 * and then the object is activated, which plays the feedback sound. Sprites come from the
 * inspector array and are indexed by name on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {

public sealed class XmasRewardFeedback : AbstractFeedback<XmasRewardEvent> {

    public Text text;
    public Image image;
    public Sprite[] sprites;

    /// <summary>
    /// GetSprite fills this lazily from sprites, so it stays empty until the first reward is shown.
    /// </summary>
    private Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(XmasRewardEvent e) {
        Init(e);
        return this;
    }

    private void Init(XmasRewardEvent e) {
        image.sprite = GetSprite(e);
        text.text = GetRewardText(e.clazz, e.type, e.num);
        gameObject.SetActive(true);
    }

    private Sprite GetSprite(XmasRewardEvent e) {
        // The name lookup is built only once. Duplicate sprite names in the array make Add throw.
        if (_sprites.Count == 0) {
            foreach (Sprite s in sprites) {
                _sprites.Add(s.name, s);
            }
        }

        // The key is the class and type joined by an underscore, so class booster and type T look
        // up booster_T. A missing name throws KeyNotFoundException.
        return _sprites[e.clazz + "_" + e.type];
    }

    private string GetRewardText(string clazz, string type, int num) {
        // Each supported class uses its own key. For avatar, type is parsed as an integer index
        // into avatarItems. Any other class throws ArgumentException.
        switch (clazz) {
            case "booster": {
                return Models.i18n.Get("xmasEvent.reward.booster", new object[] {
                    "name", Models.i18n.Get("booster_" + type + "_title").Bold().Color("#01ADEF"), "num", num
                });
            }
            case "duration": {
                return Models.i18n.Get("xmasEvent.reward.duration", new object[] {
                    "name", Models.i18n.Get("shop_items_duration_title_" + type).Bold().Color("#01ADEF")
                });
            }
            case "avatar": {
                return Models.i18n.Get("xmasEvent.reward.avatar", new object[] {
                    "name", Models.con.avatarItems[Int32.Parse(type)].name.Bold().Color("#01ADEF"),
                    "hint", Models.i18n.Get("xmasEvent.reward.avatar.hint").Size(24).Italic()
                });
            }
            default: {
                throw new ArgumentException("xmasReward: class '" + clazz + "' not supported");
            }
        }
    }
}
}
