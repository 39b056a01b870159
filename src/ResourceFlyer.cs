/*
 * Shows or hides its whole game object, which carries the flyerText label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceFlyer : MonoBehaviour {
    public Text flyerText;

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
