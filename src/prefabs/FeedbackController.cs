using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using drataVio.core;
using drataVio.core.serverEvent;
using drataVio.tutorial;
using scene;
using scene.ui;

namespace prefabs {
/// <summary>
/// Queue of feedback shown one at a time: popups built from the server events, messages and
/// tutorial steps, and the fullscreen reports that come as events. Nothing is shown while a battle
/// view is active; Next closes the current feedback and shows the following one.
/// </summary>
public class FeedbackController : MonoBehaviour {
    /// <summary>
    /// Background of a popup with the button that calls Next; popups are added to its container.
    /// Popup prefabs are kept inactive, as they are filled before their first enable.
    /// </summary>
    public GameObject frame;
    public Transform container;

    public MessageFeedback messageFeedback;
    public TutorialFeedback tutorialFeedback;
    public AchievementFeedback achievementFeedback;
    public UnderAttackFeedback underAttackFeedback;
    public ChallengeRankUpFeedback challengeRankUpFeedback;
    public DurationItemExpiredFeedback durationItemExpiredFeedback;
    public HappeningWinFeedback happeningWinFeedback;
    public OutpostRobbedFeedback outpostRobbedFeedback;
    public OutpostRobberyFeedback outpostRobberyFeedback;
    public QuestDailyFeedback questDailyFeedback;
    public QuestFeedback questFeedback;
    public RankUpFeedback rankUpFeedback;
    public SoldDecorationWareFeedback soldDecorationWareFeedback;
    public TransportBlockFeedback transportBlockFeedback;
    public PatrolFeedback patrolFeedback;
    public RazziaFeedback razziaFeedback;
    public UnlockChallengeFeedback unlockChallengeFeedback;
    public UnlockUnitFeedback unlockUnitFeedback;
    public UserHofFeedback userHofFeedback;
    public XmasRewardFeedback xmasRewardFeedback;
    public XmasStarFeedback xmasStarFeedback;

    /// <summary>
    /// The key tells queued items apart: the battle ID of a report, the step of a tutorial hint.
    /// </summary>
    private sealed class Item {
        public readonly object key;
        public readonly bool popup;
        public readonly Func<GameObject> show;

        public Item(object key, bool popup, Func<GameObject> show) {
            this.key = key;
            this.popup = popup;
            this.show = show;
        }
    }

    private readonly List<Item> _queue = new List<Item>();
    private Item _item;
    private GameObject _current;

    public void RegisterEvents() {
        AchievementEvent.On += e => AddPopup(achievementFeedback, e);
        BattleStartEvent.On += e => AddPopup(underAttackFeedback, e);
        ChallengeRankUpEvent.On += e => AddPopup(challengeRankUpFeedback, e);
        DurationItemExpiredEvent.On += e => AddPopup(durationItemExpiredFeedback, e);
        HappeningWinEvent.On += e => AddPopup(happeningWinFeedback, e);
        OutpostRobbedEvent.On += e => AddPopup(outpostRobbedFeedback, e);
        OutpostRobberyEvent.On += e => AddPopup(outpostRobberyFeedback, e);
        QuestDailyEvent.On += e => AddPopup(questDailyFeedback, e);
        QuestEvent.On += e => AddPopup(questFeedback, e);
        RankUpEvent.On += e => AddPopup(rankUpFeedback, e);
        SoldDecorationWareEvent.On += e => AddPopup(soldDecorationWareFeedback, e);
        TransportBlockEvent.On += e => AddPopup(transportBlockFeedback, e);
        TransportPatrolEvent.On += e => AddPopup(patrolFeedback, e);
        TransportRazziaEvent.On += e => AddPopup(razziaFeedback, e);
        UnlockChallengeEvent.On += e => AddPopup(unlockChallengeFeedback, e);
        UnlockUnitEvent.On += e => AddPopup(unlockUnitFeedback, e);
        UserHofEvent.On += e => AddPopup(userHofFeedback, e);
        XmasRewardEvent.On += e => AddPopup(xmasRewardFeedback, e);
        XmasStarEvent.On += e => AddPopup(xmasStarFeedback, e);

        BattleReportEvent.On += e => _queue.Add(new Item(e.battle.battleID, false,
            () => ShowFullscreen<BattleReport>(UiController.overlay.battleReport, p => p.Init(e.battle, true))));
        ClearMapEvent.On += e => _queue.Add(new Item(null, false,
            () => ShowFullscreen<SectorLiberation>(UiController.overlay.sectorLiberation, p => p.OnClearMapEvent(e))));
        GroupWarEndEvent.On += e => _queue.Add(new Item(null, false,
            () => ShowFullscreen<GroupWarResult>(UiController.overlay.groupWarResult, p => p.SetData(e.groupWar, true))));
    }

    /// <summary>
    /// The callback runs when the message is shown.
    /// </summary>
    public FeedbackController AddFeedbackMessage(string text, Action action) {
        _queue.Add(new Item(null, true, () => {
            MessageFeedback message = container.AddInstance(messageFeedback);
            message.SetData(text, action);
            message.SetActive(true);
            return message.gameObject;
        }));
        return this;
    }

    /// <summary>
    /// A step is added once: not when completed, already queued or shown, or when its Init says no.
    /// </summary>
    public FeedbackController AddTutorialStep(ATutorialStep step) {
        if(step.IsCompleted() || (_item != null && _item.key == step) || _queue.Any(i => i.key == step) || !step.Init()) {
            return this;
        }
        _queue.Add(new Item(step, true, () => {
            TutorialFeedback tutorial = container.AddInstance(tutorialFeedback);
            tutorial.SetData(step);
            return tutorial.gameObject;
        }));
        return this;
    }

    /// <summary>
    /// Drops the queued report of a battle the player has already seen.
    /// </summary>
    public void DiscardBattleReport(int battleID) {
        _queue.RemoveAll(i => i.key is int id && id == battleID);
    }

    /// <summary>
    /// Shows the next item unless one is still shown or a battle view is active. A fullscreen item
    /// counts as done once its page has been hidden.
    /// </summary>
    public void Show() {
        if(_current != null) {
            if(_current.activeInHierarchy) return;
            Close();
        }
        if(_queue.Count == 0 || Controllers.battle.IsActive()) return;

        _item = _queue[0];
        _queue.RemoveAt(0);
        if(_item.popup) frame.SetActive(true);
        _current = _item.show();
    }

    public void Next() {
        Close();
        Show();
    }

    private void Close() {
        if(_item != null && _item.popup) {
            Destroy(_current);
            frame.SetActive(false);
        }
        _item = null;
        _current = null;
    }

    private void AddPopup<T>(AbstractFeedback<T> prefab, T e) where T : IServerEvent {
        _queue.Add(new Item(null, true, () => {
            AbstractFeedback feedback = container.AddInstance(prefab).InitFromEvent(e);
            feedback.SetActive(true);
            return feedback.gameObject;
        }));
    }

    private static GameObject ShowFullscreen<T>(T page, FullscreenWindow.InitDelegate<T> init) where T : FullscreenWindow {
        Fullscreen.Show<T>(page.tag, init);
        return page.gameObject;
    }
}
}
