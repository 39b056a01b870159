/*
 * Fills one hall-of-fame row from a user profile and makes it visible. The group line reads "group
 * name - localized rank", or is empty when the user has no group.
 */
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NewsHofEntry : MonoBehaviour
    {
        public Logo logo;
        public Text nick;
        public Text group;

        public void SetData(UserProfile user)
        {
            gameObject.SetActive(true);
            logo.SetData(user, true);
            nick.text = user.name;
            group.text = user.group == null ? string.Empty : user.group.name + " - " + drataVio.models.Models.i18n.Get("group.rank." + user.groupRank);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
