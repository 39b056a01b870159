/*
 * One entry in the compose page's lists, showing a user or group name with a matching icon. In
 * SELECT mode a click asks the parent page to add the recipient. In DELETE mode a click asks it to
 * remove the recipient. The mode also sets which inner button is visible and the color scheme. The
 * object needs Button and Image components of its own.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
  public class RecipientItem : MonoBehaviour {
    public Image recipientType;
    public Text recipientName;
    public Sprite groupIcon;
    public Sprite userIcon;
    public Button deleteButton;
    public Button selectButton;

    private ComposeMessagePage _parent;
    private ComposeMessagePage.RecipientModel _model;

    public enum Mode {
      SELECT,
      DELETE
    }

    public void Init(ComposeMessagePage.RecipientModel model, ComposeMessagePage parent) {
      _model = model;
      _parent = parent;
      // Init always starts in SELECT mode, so the page switches selected items to DELETE after
      // calling it.
      SetMode(Mode.SELECT);

      new ProfileRenderer()
        .User(RenderUserProfile)
        .Group(RenderGroupProfile)
        .Render(_model.profile);
    }

    private void RenderUserProfile(IUserProfile profile) {
      recipientName.text = profile.name;
      recipientType.sprite = userIcon;
    }

    private void RenderGroupProfile(IGroupProfile profile) {
      recipientName.text = GroupHelpers.GroupText(profile);
      recipientType.sprite = groupIcon;
    }

    public void SetMode(Mode mode) {
      deleteButton.SetActive(mode == Mode.DELETE);
      selectButton.SetActive(mode == Mode.SELECT);

      SetColors(mode == Mode.SELECT ? selectColors : deleteColors);

      var bt = this.GetComponent<Button>();
      // RemoveAllListeners clears listeners added by earlier calls, so a pooled item that changes
      // mode reacts only to the current one.
      bt.onClick.RemoveAllListeners();
      if (mode == Mode.SELECT) {
        bt.onClick.AddListener(Select);
      } else {
        bt.onClick.AddListener(Delete);
      }
    }

    private class ColorMap {
      public Color bg, icon, font;
      public ColorMap(Color _bg, Color _icon, Color _font) {
        bg = _bg;
        icon = _icon;
        font = _font;
      }
    }

    /// <summary>
    /// Select mode uses a light background with dark text. Delete mode uses a translucent grey
    /// background with white icon and light text.
    /// </summary>
    private static readonly ColorMap selectColors = new ColorMap(
      new Color(0.92f, 0.92f, 0.92f),
      new Color(0.16f, 0.155f, 0.15f, 0.5f),
      new Color(0.16f, 0.155f, 0.15f)
    );
    private static readonly ColorMap deleteColors = new ColorMap(
      new Color(0.49f, 0.49f, 0.49f, 0.5f),
      new Color(1, 1, 1),
      new Color(0.92f, 0.92f, 0.92f)
    );

    private void SetColors(ColorMap colors) {
      this.GetComponent<Image>().color = colors.bg;
      recipientType.color = colors.icon;
      recipientName.color = colors.font;
    }

    public void Delete() {
      _parent.UnselectRecipient(_model);
    }

    public void Select() {
      // The bool result of SelectRecipient, false when the limit is reached, is not used here.
      _parent.SelectRecipient(_model);
    }
  }
}
