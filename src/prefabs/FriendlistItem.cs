/*
 * Shows one friend cell: the name, a rank icon looked up in the config's rank icon table by
 * friend.rank, the logo, and an online dot coloured green or grey. Any status other than active
 * turns on the pending overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.models;

namespace prefabs {
public class FriendlistItem : MonoBehaviour
{
    public Text textName;
    public Image imgOnline;
    public Image imgRank;
    public Logo logo;
    public GameObject pendingLayer;
    private static readonly Color colorOnline = new Color32(0x18, 0xbe, 0x17, 0xff);
    private static readonly Color colorOffline = new Color32(0x9d, 0x9d, 0x9d, 0xff);

    public void SetData(User.Friend friend)
    {
        pendingLayer.SetActive(friend.status != "active");
        textName.text = friend.name;
        imgRank.sprite = Models.con.rankIcons[friend.rank];
        logo.SetData(friend, true);
        imgOnline.color = friend.online ? colorOnline : colorOffline;
    }
}
    }
