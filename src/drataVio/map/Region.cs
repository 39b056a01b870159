/*
 * Colors a region's mesh material. SetColor fetches the material itself when Awake has not run
 * yet, as when another object's Awake calls it first.
 */
using UnityEngine;

namespace drataVio.map
{
    public class Region : MonoBehaviour
    {
        public MeshRenderer mesh;

        private Material _material;

        private void Awake()
        {
            _material = mesh.material;
        }

        public void SetColor(Color color)
        {
            if (!_material)
                Awake();
            _material.color = color;
        }
    }
}
