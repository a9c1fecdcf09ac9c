/*
 * Shows helper sprites at board cells listed in the step's extra data, fades them in and out in a
 * loop, and ends the step on a timer. makeDwarfImage creates one transparent sprite per
 * coordinate, and playSpriteAnimation starts a fade-in on each. The tween callbacks then chain
 * fade-in, fade-out and fade-in again, counting finished fade-outs so the sound replays once per
 * round.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialDwarfHelpLayer : TutorialLayer
{
    UIAtlas atlas;
    List<UISprite> helpSpriteList;
    /// <summary>
    /// Counts the fade-outs finished in the current round; it resets when it reaches the sprite
    /// count.
    /// </summary>
    int endedAnimationCount;
    float animationTime;

    protected override void initLayer()
    {
        base.initLayer();
        atlas = AtlasLoader.Loader.atlas;
        helpSpriteList = new List<UISprite>();
        // Length of one full fade-in plus fade-out, in seconds.
        animationTime = 1.2f;
    }

    public override void setTutorialData(TutorialData _data)
    {
        base.setTutorialData(_data);
        makeDwarfImage(_data.etcData);

        playSpriteAnimation();

        // Ends the step after 2.4 seconds, which is two full rounds of 1.2 seconds.
        Invoke("tutorialEnd", animationTime * 2.0f);
        currentShade.alpha = 0.0f;
    }

    private void makeDwarfImage(string _data)
    {
        List<StCoordData> dwarfCoordList = Utility.CoordDataListFromString(_data);
        // With no coordinates no sprites are made, but the timer still ends the step.
        if (dwarfCoordList == null || dwarfCoordList.Count <= 0)
            return;

        foreach (StCoordData _coordData in dwarfCoordList)
        {
            makeDwarfSprite(_coordData);
        }
    }

    private void makeDwarfSprite(StCoordData _coordData)
    {
        UISprite sprite = NGUITools.AddSprite(gameObject, atlas, "tutorial_help");
        sprite.MakePixelPerfect();
        sprite.pivot = UIWidget.Pivot.Bottom;
        sprite.transform.localPosition = Utility.PositionWithRowNCol(_coordData.row, _coordData.col);
        sprite.depth = 11;
        // Starts transparent; the first fade-in reveals it.
        sprite.alpha = 0.0f;
        helpSpriteList.Add(sprite);
    }

    private void playSpriteAnimation()
    {
        endedAnimationCount = 0;
        foreach (UISprite _sprite in helpSpriteList)
        {
            spriteAnimation(_sprite);
        }
		
		SoundManager.playGameSceneSound(EGameSceneSound.HelpDwarf);
    }

    private void spriteAnimation(UISprite _sp)
    {
        // Fades to full alpha in half of animationTime (0.6 seconds). NGUI then calls
        // spriteAnimationEnded by name, passing the tween.
        TweenAlpha alpha = TweenAlpha.Begin(_sp.gameObject, animationTime * 0.5f, 1.0f);
        alpha.steeperCurves = true;
        alpha.method = UITweener.Method.EaseOut;
        alpha.callWhenFinished = "spriteAnimationEnded";
        alpha.eventReceiver = gameObject;
    }

    private void spriteAnimationEnded(TweenAlpha _alpha)
    {
        UISprite sprite = _alpha.GetComponent<UISprite>();
        if (sprite == null)
            return;

        TweenAlpha reAlpha = TweenAlpha.Begin(sprite.gameObject, animationTime * 0.5f, 0.0f);
        reAlpha.steeperCurves = true;
        reAlpha.method = UITweener.Method.EaseIn;
        reAlpha.callWhenFinished = "spriteReAnimationEnded";
        reAlpha.eventReceiver = gameObject;
    }

    private void spriteReAnimationEnded(TweenAlpha _alpha)
    {
        endedAnimationCount++;
        // With three sprites, the sound replays on every third fade-out and the count starts
        // again.
        if (endedAnimationCount == helpSpriteList.Count)
        {
        	SoundManager.playGameSceneSound(EGameSceneSound.HelpDwarf);
            endedAnimationCount = 0;
        }

        UISprite sprite = _alpha.GetComponent<UISprite>();
        if (sprite != null)
            spriteAnimation(sprite);
    }
}
