/*
 * Tells the player a decoration ware was sold. The buyer's logo and name fill the header. The ware
 * type picks both the text key and the image.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core.serverEvent;
using scene.audio;
using drataVio.models;

namespace prefabs {
public class SoldDecorationWareFeedback : AbstractFeedback<SoldDecorationWareEvent> {

    public Logo buyerLogo;
    public Text titleText;
    public Text textText;
    public Image wareImage;

    private void OnEnable() {
        Sound.FEEDBACK.Play();
    }

    public override AbstractFeedback InitFromEvent(SoldDecorationWareEvent e) {
        SetData(e);
        return this;
    }

    private void SetData(SoldDecorationWareEvent e) {
        buyerLogo.Visit(e.buyer);
        titleText.text = Models.i18n.Get("decorationWareFeedback.title", new object[] {"name", e.buyer.name});
        // For example, ware type X resolves decorationWareFeedback.text.X, and the image is looked
        // up under X.
        textText.text = Models.i18n.Get(string.Format("decorationWareFeedback.text.{0}", e.wareType));
        wareImage.sprite = scene.ResourceHolder.decorationWareImagesNamed[e.wareType];
    }

}
}
