/*
 * Builds short-lived NGUI effects as new child objects under a given parent, each taking the
 * parent's layer, unit scale and zero local position. Show attaches a UISprite from an effects
 * atlas and a UIAnimation driven by a sprite-name prefix, optionally inside its own UIPanel for
 * draw order. ShowName pops a named sprite from the common atlas through a chain of scale and fade
 * tweens and destroys it at the end. LockScreen covers the screen with a collider on a top-depth
 * panel.
 */
using System;
using UnityEngine;

public class EffectManager
{
    public static UIAnimation Show(string name, string prefix, Transform parent)
    {
        string uIEffectsPath = AssetURI.GetUIEffectsPath(name);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(uIEffectsPath);
        GameObject gameObject = new GameObject();
        gameObject.layer = parent.gameObject.layer;
        gameObject.transform.parent = parent;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.name = "EffectAnimation";
        UISprite uISprite = gameObject.AddComponent<UISprite>();
        uISprite.atlas = atlas;
        UIAnimation uIAnimation = gameObject.AddComponent<UIAnimation>();
        uIAnimation.prefix = prefix;
        return uIAnimation;
    }

	/// <summary>
	/// This overload puts the sprite on a child widget under a new UIPanel with the given depth, so
	/// the animation draws in its own panel order and not in the parent's.
	/// </summary>
	public static UIAnimation Show(string name, string prefix, int depth, Transform parent)
	{
		string uIEffectsPath = AssetURI.GetUIEffectsPath(name);
		UIAtlas atlas = AssetManager.Load<UIAtlas>(uIEffectsPath);
		GameObject gameObject = new GameObject();
		gameObject.layer = parent.gameObject.layer;
		gameObject.transform.parent = parent;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.name = "EffectAnimation";
		UIPanel uIPanel = gameObject.AddComponent<UIPanel>();
		uIPanel.depth = depth;
		UISprite uISprite = NGUITools.AddWidget<UISprite>(gameObject);
		uISprite.atlas = atlas;
		UIAnimation uIAnimation = uISprite.gameObject.AddComponent<UIAnimation>();
		uIAnimation.prefix = prefix;
		return uIAnimation;
	}
	public static void ShowName(string name, Transform parent, int depth)
	{
		UIAtlas atlas = AssetManager.LoadAtCommon("Controls", typeof(UIAtlas)) as UIAtlas;
		GameObject gameObject = new GameObject();
		gameObject.layer = parent.gameObject.layer;
		gameObject.transform.parent = parent;
        // The sprite starts at three times its size so that the first tween shrinks it into place.
        gameObject.transform.localScale = new Vector3(3, 3, 1);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.name = "NameEffect";
		UIPanel uIPanel = gameObject.AddComponent<UIPanel>();
		uIPanel.depth = depth;
		UISprite uISprite = NGUITools.AddWidget<UISprite>(gameObject);
		uISprite.atlas = atlas;
		uISprite.spriteName = name;
		uISprite.MakePixelPerfect();
		// Timeline: shrink from 3x to 0.8x over 0.15 s, bounce back to 1x over 0.1 s, wait 1 s,
		// fade alpha to 0 over 0.5 s, then destroy the object.
		TweenScale tween = TweenScale.Begin(gameObject, 0.15f, new Vector3(0.8f, 0.8f, 1f));
        // Each stage registers the next one on its own tween's onFinished, so the steps run
        // strictly in sequence; the true on this outer Add marks the callback as one-shot.
        EventDelegate.Add(tween.onFinished, delegate
		{
			tween = TweenScale.Begin(gameObject, 0.1f, Vector3.one);
			tween.method = UITweener.Method.BounceIn;
            EventDelegate.Add(tween.onFinished, delegate
			{
				TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 0.5f, 0f);
				tweenAlpha.delay = 1f;
                EventDelegate.Add(tweenAlpha.onFinished, delegate
				{
					UnityEngine.Object.Destroy(gameObject);
				});
			});
		}, true);
	}
    public static GameObject LockScreen(Transform parent)
    {
        GameObject gameObject = new GameObject();
        gameObject.layer = parent.gameObject.layer;
        gameObject.transform.parent = parent;
        gameObject.transform.localScale = Vector3.one;
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.name = "ScreenLocker";
        UIPanel uIPanel = gameObject.AddComponent<UIPanel>();
        // Depth 999 puts this panel above ordinary panels, and the collider sized Config.RealWidth
        // by RealHeight catches touches across the whole screen until the caller destroys the
        // returned object.
        uIPanel.depth = 999;
        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(Config.RealWidth, Config.RealHeight, 0f);
        NGUITools.AddWidget<UIWidget>(gameObject);
        return gameObject;
    }
}
