using UnityEngine;

namespace prefabs {
/// <summary>
/// A path through its nodes; PutOnPath places an object at a fraction of the path's length, 0 at
/// the first node and 1 at the last.
/// </summary>
public class vTween : MonoBehaviour {
    public Transform[] nodes;

    public void PutOnPath(GameObject target, float t) {
        float length = 0f;
        for(int i = 1; i < nodes.Length; i++) {
            length += Vector3.Distance(nodes[i - 1].position, nodes[i].position);
        }

        float distance = Mathf.Clamp01(t) * length;
        for(int i = 1; i < nodes.Length; i++) {
            Vector3 from = nodes[i - 1].position;
            Vector3 to = nodes[i].position;
            float segment = Vector3.Distance(from, to);
            if(distance <= segment || i == nodes.Length - 1) {
                target.transform.position = Vector3.Lerp(from, to, segment > 0f ? distance / segment : 1f);
                return;
            }
            distance -= segment;
        }
        target.transform.position = nodes[0].position;
    }
}
}
