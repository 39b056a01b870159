/*
 * While enabled, rebuilds the messaging tabs whenever the group changes.
 */
using drataVio.models;

namespace prefabs
{
  public class MessagingPages : PageCollection
  {
    void OnEnable()
    {
      Group.Changed += OnGroupChanged;
    }

    /// <summary>
    /// Unsubscribes so a disabled collection no longer reacts to Group.Changed.
    /// </summary>
    void OnDisable()
    {
      Group.Changed -= OnGroupChanged;
    }

    void OnGroupChanged() {
      UpdateTabs();
    }
  }
}
