using UnityEngine;

namespace scene
{
[ExecuteInEditMode]
public class SceneEditorController : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		// The object appears only in the editor and is hidden as soon as play starts.
		this.gameObject.SetActive(!Application.isPlaying);
	}
}
}
