/*
 * Colors the first material of a sector mesh, caching that material on demand if Awake has not
 * run.
 */
using UnityEngine;

namespace drataVio.map
{
	public class Sector : MonoBehaviour
	{
		public MeshRenderer mesh;

		private Material _material;

		private void Awake()
		{
			_material = mesh.materials[0];
		}

		public void SetColor(Color color)
		{
			if (!_material)
				Awake();
			_material.color = color;
		}
	}
}
