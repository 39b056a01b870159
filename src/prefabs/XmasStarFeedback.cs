/*
 * Reports progress on Christmas stars. The collected count and the count still needed become
 * localized star phrases, which are combined into one message. When nothing more is needed, a
 * ready text replaces the needed phrase. Enabling the object plays the feedback sound.
 */
using drataVio.core.serverEvent;
using drataVio.models;
using scene.audio;

namespace prefabs {
public class XmasStarFeedback : AbstractFeedback<XmasStarEvent> {
   private enum StarsType { ARTICLE, NUMBER }

   public UnityEngine.UI.Text text;

   private XmasStarEvent _event;

   private void OnEnable() {
      Sound.FEEDBACK.Play();
   }

   public override AbstractFeedback InitFromEvent(XmasStarEvent e) {
      Init(e);
      return this;
   }

   private void Init(XmasStarEvent e) {
      _event = e;

      string needed = Models.i18n.Get("xmasEvent.needed", new object[] {"needed", GetStarsText(_event.needed, StarsType.NUMBER)});
      // Zero or a negative count means the goal is reached, so the needed phrase built above is
      // replaced.
      if (_event.needed <= 0) {
         needed = Models.i18n.Get("xmasEvent.ready");
      }

      text.text = Models.i18n.Get("xmasEvent.text", new object[] {
         "title", Models.i18n.Get("xmasEvent.title").Bold(),
         "stars", GetStarsText(_event.stars, StarsType.ARTICLE),
         "needed", needed
      });
      gameObject.SetActive(true);
   }

   private string GetStarsText(int num, StarsType starsType) {
      // Exactly one star uses the article key or the singular key, depending on the style. Any
      // other count, including 0, uses the plural key with num, so 3 gives the plural text with
      // num 3.
      if (num == 1) {
         if (starsType == StarsType.ARTICLE) {
            return Models.i18n.Get("xmasEvent.stars.article");
         }
         return Models.i18n.Get("xmasEvent.stars.number.sg");
      }

      return Models.i18n.Get("xmasEvent.stars.number.pl", new object[] {"num", num});
   }
}
}
