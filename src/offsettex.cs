using UnityEngine;
    
public class offsettex : MonoBehaviour {
    
    private Renderer rend;
    public float scrollSpeed = 0.1f;

    // Use this for initialization
    void Start ()
    {
        rend = GetComponent<Renderer>();
    }
    
    // Update is called once per frame
    void Update () {
    
        // The offset grows with elapsed time on both axes, e.g. 0.1 × 30 s = 3.0, so the texture
        // keeps scrolling diagonally.
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset ("_MainTex", new Vector2(offset, offset));
    }
}
