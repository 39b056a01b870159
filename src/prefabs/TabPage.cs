/*
 * A page that can serve as a tab, with its icons, button prefab and enabled check.
 */
using UnityEngine;

namespace prefabs {
public abstract class TabPage : Page {
    public Sprite tabIconEnabled;
    public Sprite tabIconDisabled;
    public GameObject tabPrefab;

    public virtual bool IsEnabled() {
        return true;
    }

}
}
