using UnityEngine;

public class SceneLoader : MonoBehaviour {
	public string targetScene;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Either button advances, so the keyboard and pad both work.
		if (Input.GetButtonDown("Jump") ||
			Input.GetButtonDown("Start"))
		{
			Application.LoadLevel(targetScene);
		}
	}
}
