/*
 * A pickup that only the non-main character can collect: it unlocks the object tagged "EndPoint",
 * shows the carrier's potion mark, plays a sound and destroys itself so it triggers only once.
 */
using UnityEngine;


public class EndPointKey : MonoBehaviour {

	private void OnTriggerEnter(Collider other)
	{
		Character ch = other.gameObject.GetComponent<Character>();
		
		if (ch && ! ch.main)
		{
			EndPoint ep = GameObject.FindGameObjectWithTag("EndPoint").GetComponent<EndPoint>();
			ep.Unlock();
			ch.CarryPotion();
			
			StageHandler.PlayClip(Resources.Load("Audio/potion") as AudioClip);
			Destroy(gameObject);
		}
	}
}
