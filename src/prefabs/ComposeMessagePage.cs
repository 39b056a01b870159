/*
 * Lets the player build a list of message recipients from search suggestions and send one message
 * to all of them. A search sends the trimmed query and the current recipients to GetSuggestions
 * and fills a pooled choice list with the answer. Choosing an item calls SelectRecipient, which
 * adds it to _recipients and rebuilds the pooled list of selected items in DELETE mode. Deleting
 * an item calls UnselectRecipient. Sending first checks the recipient count and the trimmed
 * message. On success the list and the text are cleared and the user messages window opens.
 */
using drataVio.core.actions;
using drataVio.core;
using drataVio.models.messaging;
using drataVio.models.profiles;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;


namespace prefabs {
  public class ComposeMessagePage : TabPage {
    public UnityEngine.UI.InputField searchInput;
    public UnityEngine.UI.Button searchButton;
    public UnityEngine.UI.Button closeResultsButton;

    public GameObject recipientsList;

    public UnityEngine.UI.InputField message;

    public GameObject choiceContainer;

    public RecipientItem participantPrefab;

    public UnityEngine.UI.Button submitButton;
    public UnityEngine.GameObject submitButtonDisabled;

    /// <summary>
    /// Holds the selected recipients in the order they were picked. Checks allow at most 20.
    /// </summary>
    private List<RecipientModel> _recipients = new List<RecipientModel>();

    /// <summary>
    /// Search choices and selected recipients use separate pools of the same prefab, so rebuilding
    /// one list does not disturb the other.
    /// </summary>
    private GOPool<RecipientItem> _choicePool;
    private GOPool<RecipientItem> _recipientsPool;

    /// <summary>
    /// Names of selected UI objects that close the result list when clicked. The empty string
    /// covers objects with no name.
    /// </summary>
    private HashSet<string> elementsThatCloseTheResultList = new HashSet<string> {
      string.Empty,
      "messageInput",
      "searchButton", "closeResultsButton",
      "send"
    };

    public class RecipientModel {
      public RecipientModel(IProfile _profile) {
        profile = _profile;
      }
      public IProfile profile { get; private set; }

      /// <summary>
      /// Maps a user profile to a user recipient and a group profile to a group recipient, each
      /// keyed by its ID.
      /// </summary>
      static readonly ProfileSelector<Recipient> recipientSelector = new ProfileSelector<Recipient>()
        .User(u => new Recipient(u.userID, "user"))
        .Group(g => new Recipient(g.groupID, "group"));

      public Recipient ToParticipant() => recipientSelector.Select(profile);
    }

    private void Awake() {
      _choicePool = GOPool.Create(participantPrefab);
      _recipientsPool = GOPool.Create(participantPrefab);
    }

    /// <summary>
    /// Each time the page opens, the search box is cleared and both lists and the send button are
    /// rebuilt from whatever _recipients still holds.
    /// </summary>
    void OnEnable() {
      searchInput.text = string.Empty;
      UpdateRecipients();
      UpdateSendButton();

      HideSearchResults();
    }

    public override string GetTitle() => Models.i18n.Get("messages.compose.title");

    void Update() {
      // Reacts to a mouse press or a single tap. The result list is hidden only when the pointer
      // is over UI and either nothing is selected or the selected object's name is in the closing
      // set.
      if (Input.GetMouseButtonDown(0) ||
        (Input.touchCount > 0 && Input.GetTouch(0).tapCount == 1)) {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
          if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null
            || elementsThatCloseTheResultList.Contains(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)) {
            HideSearchResults();
          }
        }
      }
    }

    public void OnBackgroundClick() {
      this.choiceContainer.SetActive(false);
    }

    public void OnSendMessageClick() {
      scene.audio.Sound.BUTTON.Play();
      TrySendMessage();
    }

    void TrySendMessage() {
      if (CheckRecipients() && CheckMessage()) {
        SendMessage();
      }
    }

    private bool CheckRecipients() {
      // This repeats the 20-recipient limit of SelectRecipient at send time. A list of 20 passes
      // here, and a list of 21 is rejected.
      if (_recipients.Count == 0) {
        Dialog.Error(Models.i18n.Get("message.compose.noRecipient"));
        return false;
      }

      if (_recipients.Count > 20) {
        Dialog.Error(Models.i18n.Get("message.compose.tooManyRecipients"));
        return false;
      }

      return true;
    }

    private bool CheckMessage() {
      // A message of only spaces trims to empty and is rejected here, even though UpdateSendButton
      // tests the untrimmed text and leaves the button enabled.
      string text = message.text.Trim();

      if (string.IsNullOrEmpty(text)) {
        Dialog.Error(Models.i18n.Get("message.compose.noMessage"));
        return false;
      }

      return true;
    }

    private void SendMessage() {
      string text = message.text.Trim();

      // Recipients are converted to participants lazily through Select. The trimmed text is sent.
      var action = new SendMessage(
        new ActionButton(submitButton),
        _recipients.Select(e => e.ToParticipant()),
        text,
        "user");

      action.Run(
        delegate (DefaultResult a) {
          // cleanup
          _recipients.Clear();
          message.text = string.Empty;

          Window.Show("messages.user");
        }
      );
    }

    /// <summary>
    /// Each suggestion becomes a pooled item. RecipientItem.Init puts it in SELECT mode, so
    /// clicking it calls SelectRecipient.
    /// </summary>
    private void CreateRecipientsChoice(IProfile[] suggestions) {
      _choicePool.Mark();

      foreach (var suggestion in suggestions) {
        _choicePool.AddTo(choiceContainer).Init(new RecipientModel(suggestion), this);
      }

      _choicePool.Trim();
    }

    public void OnStartSearchClick() {
      scene.audio.Sound.BUTTON.Play();
      StartGetSuggestions();
    }

    private void StartGetSuggestions() {
      var text = searchInput.text.Trim();
      // An empty or whitespace-only query sends no request.
      if (string.IsNullOrEmpty(text)) {
        return;
      }

      var currentRecipients = _recipients.Select(rm => rm.ToParticipant());
      var action = new GetSuggestions(new ActionButton(searchButton), text, currentRecipients);
      action.Run(delegate (GetSuggestions.Result result) {
        // When there are no suggestions, the result list stays as it was.
        if (result.suggestions.Length == 0) {
          return;
        }

        CreateRecipientsChoice(result.suggestions);
        ShowSearchResults();
      });
    }

    public bool SelectRecipient(RecipientModel recipient) {
      // The check runs before the add, so the 21st pick is refused and the list stays at 20.
      if (_recipients.Count >= 20) {
        Dialog.Error(Models.i18n.Get("message.compose.tooManyRecipients"));
        return false;
      }

      _recipients.Add(recipient);
      UpdateRecipients();
      UpdateSendButton();
      HideSearchResults();

      return true;
    }

    private void UpdateRecipients() {
      _recipientsPool.Mark();

      foreach (var recipient in _recipients) {
        var rt = _recipientsPool.AddTo(recipientsList);
        rt.Init(recipient, this);
        rt.SetMode(RecipientItem.Mode.DELETE);
      }

      _recipientsPool.Trim();
    }

    public void UnselectRecipient(RecipientModel recipient) {
      // RecipientModel does not override Equals, so this removes the exact instance that the item
      // was built with.
      _recipients.Remove(recipient);
      UpdateRecipients();
      UpdateSendButton();
    }

    public void OnMessageValueChanged() {
      UpdateSendButton();
    }

    void UpdateSendButton() {
      // The button enables on any non-empty text, including whitespace. CheckMessage catches that
      // case when the button is clicked.
      var canSend = _recipients.Count > 0 && !string.IsNullOrEmpty(message.text);
      submitButton.interactable = canSend;
      submitButtonDisabled.SetActive(!canSend);
    }

    /// <summary>
    /// The search button and the close button swap visibility with the result list.
    /// </summary>
    public void ShowSearchResults() {
      choiceContainer.SetActive(true);
      searchButton.SetActive(false);
      closeResultsButton.SetActive(true);
    }

    void HideSearchResults() {
      choiceContainer.SetActive(false);
      searchButton.SetActive(true);
      closeResultsButton.SetActive(false);
    }

    public void OnHideResultsClick() {
      scene.audio.Sound.BUTTON.Play();
      HideSearchResults();
    }
  }
}
