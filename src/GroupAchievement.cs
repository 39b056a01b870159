/*
 * Shows a group achievement as an icon, with its sprite and title taken from the achievement's ID;
 * clicking it opens a dialog with the description for the stage passed to Init.
 */
using drataVio.models;
using drataVio.models.types;

using scene;

public class GroupAchievement : UnityEngine.MonoBehaviour {

    string _title;
    string _text;

    public void Init(int acvID, int currentStage = 0) {
        var metaAcv = Models.con.achievements[acvID];

        GetComponent<UnityEngine.UI.Image>().sprite = ResourceHolder.achievementsNamed[acvID];
        _title = metaAcv.GetTitle();
        _text = metaAcv.GetDescription(currentStage);
    }

    public void OnClick()
    {
        Dialog.Show(_title, _text, Models.i18n.Get("close"), null);
    }
}
