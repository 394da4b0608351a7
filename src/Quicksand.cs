/*
 * A pulsing hazard: iTween.ValueTo animates a Vector2 from 0 to maxScale and back, with ScaleUp
 * and ScaleDown naming each other as oncomplete so the cycle repeats forever. UpdateScale receives
 * each interpolated value and applies it to the sprite. Touching it by either character marks both
 * dead, fades the camera for three seconds and reloads the current scene.
 */
using UnityEngine;
using System.Collections;

public class Quicksand : MonoBehaviour {
	public StageHandler stageHandler;
	
	public tk2dSprite sprite;
	public float maxScale;
	/// <summary>
	/// Duration in seconds of one half-cycle, passed as iTween's "time".
	/// </summary>
	public float scaleSpeed;
	
	private void Awake()
	{
		stageHandler = GameObject.Find("StageHandler").GetComponent<StageHandler>();
		sprite = GetComponent<tk2dSprite>();
	}
	
	private void Start()
	{
		ScaleUp();
	}
	
	private void Update()
	{
	}
	
	/// <summary>
	/// Called by name through iTween's "onupdate" with the current interpolated size.
	/// </summary>
	public void UpdateScale(Vector2 bounds)
	{
		sprite.scale = new Vector3(bounds.x, bounds.y, transform.localScale.z);
	}
	
	private void ScaleUp()
	{
		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("from", new Vector2(0F, 0F));
		scaleArgs.Add("to", new Vector2(maxScale, maxScale));
		scaleArgs.Add("time", scaleSpeed);
		scaleArgs.Add("onupdate", "UpdateScale");
		scaleArgs.Add("oncomplete", "ScaleDown");
		iTween.ValueTo(gameObject, scaleArgs);
	}
	
	private void ScaleDown()
	{
		Hashtable scaleArgs = new Hashtable();
		scaleArgs.Add("from", new Vector2(maxScale, maxScale));
		scaleArgs.Add("to", new Vector2(0F, 0F));
		scaleArgs.Add("time", scaleSpeed);
		scaleArgs.Add("onupdate", "UpdateScale");
		scaleArgs.Add("oncomplete", "ScaleUp");
		iTween.ValueTo(gameObject, scaleArgs);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// After an exit has been reached, contact no longer kills.
		if (StageHandler.home)
		{
			return;
		}
		
		Character ch = other.gameObject.GetComponent<Character>();
		
		if (ch)
		{
			// Both are marked dead, so Character.Update returns at once for each and no further
			// input or following happens during the fade.
			stageHandler.char1.dead = true;
			stageHandler.char2.dead = true;
			
			iTween.CameraFadeAdd();
			Hashtable fadeArgs = new Hashtable();
			fadeArgs.Add("amount", 1.0F);
			fadeArgs.Add("time", 3.0F);
			fadeArgs.Add("oncomplete", "ResetScene");
			fadeArgs.Add("oncompletetarget", gameObject);
			iTween.CameraFadeTo(fadeArgs);
		}
	}
	
	public void ResetScene()
	{
		Application.LoadLevel(stageHandler.currentScene);
	}
}
