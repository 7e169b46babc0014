// Stand-in for NGUI, which can't be had here: a small working replacement with only the members the
// scripts call. Nothing is drawn; a tween moves its value, the event listener runs on OnClick.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UIWidget : MonoBehaviour
{
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIInput : MonoBehaviour
{
	public string value;
}

public static class NGUITools
{
	public static void SetActive( GameObject go, bool state )
	{
		go.SetActive( state );
	}
}

public class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseInOut
	}

	public Method method;
	public float duration;
	// 1 is the end: nothing plays until PlayForward.
	protected float factor = 1f;

	public void PlayForward()
	{
		factor = 0f;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	public float value = 1f;

	void Update()
	{
		if ( factor < 1f )
		{
			factor = Mathf.Min( 1f, factor + Time.deltaTime / duration );
			float val = factor;
			if ( Method.EaseInOut == method )
			{
				val -= MathF.Sin( val * 2f * MathF.PI ) / ( 2f * MathF.PI );
			}
			value = from + ( to - from ) * val;
		}
	}

	// Starts from the current alpha, so a fade cut short carries on from where it stopped.
	public static TweenAlpha Begin( GameObject go, float duration, float alpha )
	{
		TweenAlpha tw = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		tw.from = tw.value;
		tw.to = alpha;
		tw.duration = duration;
		return tw;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate( GameObject go );

	public VoidDelegate onClick;

	public static UIEventListener Get( GameObject go )
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}

	// What a tap or a full gaze sends.
	void OnClick()
	{
		if ( null != onClick )
		{
			onClick( gameObject );
		}
	}
}
