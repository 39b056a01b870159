/*
 * Scrolls the renderer's main texture diagonally over time, with y moving at 0.3 times the x rate.
 */
using UnityEngine;

public class CloudController : MonoBehaviour {
  private Renderer rend;
  public float scrollSpeed = 0.02f;

  void Start() {
    rend = GetComponent<Renderer>();
  }

  void Update() {
    float offset = Time.time * scrollSpeed;
    rend.material.SetTextureOffset ("_MainTex", new Vector2(offset,offset*0.3f));
  }
}
