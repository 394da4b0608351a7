/*
 * Runs a day-to-night cycle: saturation on the shared materials falls linearly from 1 to
 * nightSatValue over duration seconds, the ambient track switches to nightClip halfway, and at
 * night the camera fades out over five seconds before the current scene reloads. Update does
 * nothing until Start records the start time.
 */
using UnityEngine;
using System.Collections;

public class TimeManager : MonoBehaviour {
	public float nightSatValue;
	public float duration;
	public Material[] matSampler;
	public AudioClip dayClip;
	public AudioClip nightClip;
	public AudioSource ambientPlayer;
	
	private bool initialized;
	private bool fade;
	private bool night;
	
	private StageHandler stageHandler;
	private float startTime;
	
	// Use this for initialization
	void Awake()
	{
		stageHandler = GameObject.Find("StageHandler").GetComponent<StageHandler>();
		// The materials are shared assets that keep the last night's saturation across loads.
		ResetMaterials();
		ambientPlayer.clip = dayClip;
		ambientPlayer.Play();
	}
	
	void Start () 
	{
		startTime = Time.time;
		initialized = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (initialized)
		{
			float progress = (Time.time - startTime) / duration;
			// Example: with nightSatValue 0.2 and duration 60, at 30 s progress is 0.5 and sat is
			// 0.6.
			float sat = 1.0F - (1.0F - nightSatValue) * progress;
			
			foreach (Material m in matSampler)
			{
				m.SetFloat("_Sat", sat);
			}
			
			if (sat <= nightSatValue)
			{
				// Clearing the flag stops further updates, so the fade starts only once.
				initialized = false;
				CameraFade();
			}
			
			// The night flag makes the clip change happen once, at half the duration.
			if (progress >= 0.5 && ! night)
			{
				night = true;
				ambientPlayer.Stop();
				ambientPlayer.clip = nightClip;
				ambientPlayer.Play();
			}
		}
	}
	
	public void ResetMaterials()
	{
		foreach (Material m in matSampler)
		{
			m.SetFloat("_Sat", 1.0F);
		}
	}
	
	public void ResetScene()
	{
		Application.LoadLevel(stageHandler.currentScene);
	}
	
	void CameraFade()
	{
		iTween.CameraFadeAdd();
		Hashtable fadeArgs = new Hashtable();
		fadeArgs.Add("amount", 1.0F);
		fadeArgs.Add("time", 5.0F);
		// iTween calls ResetScene by name on this object when the fade completes.
		fadeArgs.Add("oncomplete", "ResetScene");
		fadeArgs.Add("oncompletetarget", gameObject);
		fadeArgs.Add("easetype", "easeInCirc");
		iTween.CameraFadeTo(fadeArgs);
	}
}
