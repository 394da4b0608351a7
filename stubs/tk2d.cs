// Stand-in for 2D Toolkit's sprite and sprite animator (not 2D Toolkit itself; see the README).
// There is nothing to draw with here, so they keep the flip, the sprite's name, the scale and the
// clip playing, which the host shows.
using UnityEngine;

public class tk2dSprite : Component
{
	public bool FlipX;
	public Vector3 scale = new Vector3(1F, 1F, 1F);
	public string spriteName;

	public void SetSprite(string name) => spriteName = name;
}

public class tk2dSpriteAnimator : Component
{
	/// <summary>Clips loop, so the last one played is playing.</summary>
	public string clipName;

	public bool IsPlaying(string name) => clipName == name;
	public void Play(string name) => clipName = name;
}
