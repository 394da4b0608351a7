/*
 * A level exit that reacts to any character: while locked it shows a lock mark during contact, and
 * once unlocked it sets StageHandler.home, opens the house sprite, fades the camera out over three
 * seconds and then loads targetScene through iTween's oncomplete callback.
 */
using UnityEngine;
using System.Collections;

public class EndPoint : MonoBehaviour
{
	public string targetScene;
	public bool locked;
	public GameObject lockMark;
	
	void OnTriggerEnter(Collider other)
	{
		Character ch = other.gameObject.GetComponent<Character>();
		
		if (ch)
		{
			if (locked)
			{
				lockMark.SetActive(true);
			}
			else
			{
				// The static flag makes Quicksand ignore contacts during the exit fade.
				StageHandler.home = true;
				
				StageHandler.PlayClip(Resources.Load("Audio/finish level") as AudioClip);
				GetComponent<tk2dSprite>().SetSprite("house_open");
				
				iTween.CameraFadeAdd();
				Hashtable fadeArgs = new Hashtable();
				fadeArgs.Add("amount", 1.0F);
				fadeArgs.Add("time", 3.0F);
				// iTween calls this method by name on oncompletetarget, so renaming GoToNextScene
				// breaks the transition.
				fadeArgs.Add("oncomplete", "GoToNextScene");
				fadeArgs.Add("oncompletetarget", gameObject);
				iTween.CameraFadeTo(fadeArgs);
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		Character ch = other.gameObject.GetComponent<Character>();
		
		if (ch)
		{
			if (locked)
			{
				lockMark.SetActive(false);
			}
		}
	}
	
	public void GoToNextScene()
	{
		Application.LoadLevel(targetScene);
	}
	
	public void Unlock()
	{
		locked = false;
	}
}
