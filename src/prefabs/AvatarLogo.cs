using UnityEngine.UI;

using drataVio.core;
using drataVio.models;
using prefabs.profile;
using scene;

namespace prefabs {
/// <summary>
/// A user's avatar as a logo: the avatar layers plus horse, background, frame and stars, laid out
/// for the horse's sex. Stars are hidden for a stars id of 0.
/// </summary>
public class AvatarLogo : AbstractAvatarImage {
    public Image background;
    public Image horse;
    public Image frame;
    public Image stars;

    public void SetData(string image) {
        int[] values = parseAvatarString(image);
        int horseID = values[(int)AvatarItemSlot.horse];
        AvatarItemPositions positions = Models.con.avatarItems[horseID].sex == "male"
            ? AvatarItemPositions.logoMale
            : AvatarItemPositions.logoFemale;

        background.sprite = ResourceHolder.avatarBgNamed[values[(int)AvatarItemSlot.background]];
        horse.rectTransform.anchoredPosition = positions.horse;
        horse.sprite = ResourceHolder.avatarItemsNamed[horseID];
        frame.sprite = ResourceHolder.avatarFrameNamed[values[(int)AvatarItemSlot.frame]];

        int starsID = values[(int)AvatarItemSlot.stars];
        stars.rectTransform.anchoredPosition = positions.stars;
        stars.sprite = ResourceHolder.avatarStarsNamed[starsID];
        stars.SetActive(starsID > 0);

        SetAllPositions(positions);
        SetAllImages(values);
    }
}
}
