/*
 * Fills one row of a group's member list for either a member or an applicant, and wires the row's
 * action button. Each public Init overload builds a click callback and a rank caption, then hands
 * off to the private Init. That method sets the name, rank icon, logo, status icon and the
 * button's visibility and icon. Status and actions are only shown for the user's own group, and
 * applicant actions also need the edit-member right. ShowProfile opens the profile of whichever
 * model was set last.
 */
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;

using prefabs;

using Group = drataVio.models.Group;

public class GroupMember : UnityEngine.MonoBehaviour {

    public delegate void ShowMemberEditorDelegate(Group.Member member);

    /// <summary>
    /// These status codes are also indexes into the configured status icon array.
    /// </summary>
    private const int STATUS_ONLINE = 0;
    private const int STATUS_OFFLINE = 1;
    private const int STATUS_APPLICANT = 2;

    public UnityEngine.UI.Image rankIcon;
    public Logo userIcon;
    public UnityEngine.UI.Image memberStatus;
    public UnityEngine.UI.Text memberName;
    public UnityEngine.UI.Text memberRank;
    public UnityEngine.UI.Button memberAction;
    public UnityEngine.UI.Image memberActionIcon;
    public UnityEngine.Sprite editIcon;
    public UnityEngine.Sprite viewIcon;

    private IUserProfile _model;

    public void Init(IGroupProfileable group, Group.Member member, ShowMemberEditorDelegate showMemberEditorDelegate = null) {
        _model = member;
        // This wrapper is always non-null, so for members the action button's visibility depends
        // only on the group being the user's own. A click does nothing when no editor delegate was
        // passed.
        UnityEngine.Events.UnityAction callback = delegate {
            if (showMemberEditorDelegate != null) { 
                showMemberEditorDelegate.Invoke(member);
            }
        };

        var rankText = Models.i18n.Get("group.rank." + member.groupRank);

        Init(group, _model, rankText, member.online ? STATUS_ONLINE : STATUS_OFFLINE, callback);
    }

    public void Init(Group group, Group.Applicant applicant) {
        _model = applicant;

        UnityEngine.Events.UnityAction callback;

        // Accept is only offered while the group has room and no group war is running. During a
        // war the click only explains the refusal, and for a full group it only allows rejecting.
        if (group.numMembers < Group.MAX_MEMBERS) {
            if (group.groupWar != null)
                callback = delegate {
                    var body = Models.i18n.Get("group.application.error.groupWar", "name",
                                               _model.name);
                    Dialog.Ok(Models.i18n.Get("group.application.title", "name", _model.name), body);
                };
            else
                callback = delegate {
                    Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name),
                                applicant.message,
                                Models.i18n.Get("group.applicant.accept"),
                                () => new AddMember(new ActionButton(memberAction), _model.userID).Run(),
                                Models.i18n.Get("group.applicant.reject"),
                                () => new RejectApplication(new ActionButton(memberAction), _model.userID).Run(), null);
                }
                ;
        }
        else {
            callback = delegate {
                Dialog.Show(Models.i18n.Get("group.application.title", "name", _model.name),
                            applicant.message,
                            Models.i18n.Get("group.applicant.reject"),
                            () => new RejectApplication(new ActionButton(memberAction), _model.userID).Run(),
                            null, null, null);
            }
            ;
        }
        string rankText = Models.i18n.Get("group.applicant");

        Init(group, _model, rankText, STATUS_APPLICANT, callback);
    }

    void Init(IGroupProfileable group, IUserProfile model, string rankText, int status, UnityEngine.Events.UnityAction actionCallback) {
        memberName.text = model.name;
        memberRank.text = rankText;
        rankIcon.sprite = Models.con.GetRankSprite(model.rank);
        userIcon.SetData(model, true);
        var myGroup = group.IsMyGroup();
        if (myGroup) {
            memberStatus.gameObject.SetActive(true);
            memberStatus.sprite = Models.con.groupMemberStatusIcons[status];
        }
        else {
            memberStatus.gameObject.SetActive(false);
        }
        var hasEditRights = myGroup && Models.group.HasUserRight(Group.Rights.EDIT_MEMBER);

        if (status == STATUS_APPLICANT) {
            // Applicant rows show the button only to users who may edit members, so an own group
            // without EDIT_MEMBER hides it.
            memberAction.gameObject.SetActive(hasEditRights && actionCallback != null);
            memberActionIcon.sprite = editIcon;
        }
        else {
            memberAction.gameObject.SetActive(myGroup && actionCallback != null);
            // The edit icon is used for the user's own row or when the user has edit rights, and
            // the view icon otherwise.
            memberActionIcon.sprite = model.IsMyUser() || hasEditRights ? editIcon : viewIcon;
        }

        var button = memberAction.GetComponent<UnityEngine.UI.Button>();
        // Rows can be reused, since SearchResultGroup pools them. Clearing old listeners first
        // keeps one click from also running a callback set by an earlier Init.
        button.onClick.RemoveAllListeners();
        if (actionCallback != null) {
            button.onClick.AddListener(delegate {
                scene.audio.Sound.BUTTON.Play();
                actionCallback.Invoke();
            });
        }
    }

    public void ShowProfile() {
        UserHelpers.DisplayProfile(_model);
    }
}
