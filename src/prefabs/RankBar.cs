/*
 * Shows the user's rank icon and progress. It refreshes on user change events only when the rank
 * points differ from the last value seen.
 */
using UnityEngine;
using UnityEngine.UI;

using drataVio.models;

namespace prefabs {
public class RankBar : MonoBehaviour {
    public Slider slider;
    public Image image;

    /// <summary>
    /// −1 forces a refresh on the first event unless the rank points are themselves −1.
    /// </summary>
    private int _prevRankPoints = -1;

    void OnEnable() {
        ChangeEventSource<User>.Changed += OnUserChanged;
    }

    void OnDisable() {
        ChangeEventSource<User>.Changed -= OnUserChanged;
    }

    private void OnUserChanged() {
        if(Models.user.rankPoints != _prevRankPoints) {
            _prevRankPoints = Models.user.rankPoints;
            Refresh();
        }
    }

    private void Refresh() {
        User user = Models.user;
        image.sprite = Models.con.GetRankSprite(user.rank);
        slider.value = user.rankProgress;
    }
}
}
