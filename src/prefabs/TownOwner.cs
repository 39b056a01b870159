/*
 * Fills the owner panel each time it is enabled, either from the current town's owner or, with no
 * owner, from an exit-town label.
 */
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class TownOwner : MonoBehaviour
    {
        public Logo logo;
        public Text username;
        public Text groupName;
        public Text groupRank;

        void OnEnable()
        {
            var profile = scene.Controllers.town.GetOwner();
            if (profile != null)
            {
                SetData(profile);
            }
            else
            {
                SetEmpty();
            }
        }

        void SetData(IUserProfileable profile)
        {
            logo.SetActive(true);
            logo.SetData(profile, true);

            username.text = profile.name;
            // Without a group, both group fields stay empty. The rank text comes from the key
            // group.rank. followed by the rank value.
            groupName.text = profile.group == null ? string.Empty : profile.group.GroupText();
            groupRank.text = profile.group == null ? string.Empty : Models.i18n.Get("group.rank." + profile.groupRank);
        }

        void SetEmpty()
        {
            logo.SetActive(false);

            username.text = string.Empty;
            // Here the group name field carries the localized exitTown text.
            groupName.text = Models.i18n.Get("exitTown");
            groupRank.text = string.Empty;
        }
    }
}
