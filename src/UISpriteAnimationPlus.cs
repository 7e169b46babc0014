using UnityEngine;

// Steps the sprite through namePrefix0 .. namePrefix(frameCount - 1), forward to the last frame or
// back to the first, and stops there.
[RequireComponent( typeof( UISprite ) )]
public class UISpriteAnimationPlus : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix;
	public int frameCount;

	protected UISprite sprite;
	protected int frame;
	protected int dir;
	protected float delta;

	void Awake()
	{
		sprite = GetComponent<UISprite>();
	}

	void Update()
	{
		delta += Time.deltaTime;
		while ( 0 != dir && delta >= 1f / framesPerSecond )
		{
			delta -= 1f / framesPerSecond;
			Step();
		}
	}

	// A play moves one frame at once, so a reverse from the end is no longer IsAtEnd.
	protected void Play( int direction )
	{
		dir = direction;
		delta = 0f;
		Step();
	}

	protected void Step()
	{
		frame = Mathf.Clamp( frame + dir, 0, frameCount - 1 );
		sprite.spriteName = namePrefix + frame;
		if ( 0 == frame || frameCount - 1 == frame )
		{
			dir = 0;
		}
	}

	public void PlayForward()
	{
		Play( 1 );
	}

	public void PlayReverse()
	{
		Play( -1 );
	}

	public float playPercentage()
	{
		return (float)frame / ( frameCount - 1 );
	}

	public bool IsAtEnd()
	{
		return frameCount - 1 == frame;
	}
}
