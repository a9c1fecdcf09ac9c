/*
 * UI widget for one mission target, made of a colored block icon, a remaining-count label and a
 * check mark. Setting targetColor, enableMission or hiddenMission recomputes the block sprite.
 * Setting count swaps the label for the check once it reaches zero.
 */
using UnityEngine;

public class MissionTargetObject : MonoBehaviour
{

    public UISprite colorSprite;
    public UISprite checkSprite;
    public UILabel countLabel;

    private ETileColor mTargetColor;
    public ETileColor targetColor {
        get {
            return mTargetColor;
        }
        set {
            mTargetColor = value;
            resetColorSprite();
        }
    }

    void resetColorSprite()
    {
        int _targetColor = (int)mTargetColor;
        
        string _spriteName = string.Empty;
        // Enabled missions always show the real color. Only a disabled hidden mission uses
        // "gray_block_2", while a disabled mission that is not hidden keeps its colored block.
        if (mEnableMission)
        {
            _spriteName = "block_" + _targetColor;
        }
        else if (mHiddenMission)
        {
            _spriteName = "gray_block_2";
        }
        else
        {
            _spriteName = "block_" + _targetColor;
        }

        colorSprite.spriteName = _spriteName;
        colorSprite.width = blockWidth;
        colorSprite.height = blockHeight;
    }

    private bool mEnableMission;
    public bool enableMission {
        get {
            return mEnableMission;
        }
        set {            
            mEnableMission = value;
            if(mEnableMission){
                colorSprite.alpha = 1f;
                countLabel.alpha = 1f;
            }
            else{
                // Disabled missions are dimmed to a quarter opacity rather than hidden.
                colorSprite.alpha = 0.25f;
                countLabel.alpha = 0.25f;
            }        
            resetColorSprite();
        }
    }
    
    private bool mHiddenMission;
    public bool hiddenMission{
        set{
            mHiddenMission = value;
            resetColorSprite();
        }
    }

    private int mCount;
    public int count
    {
        get { return mCount; }
        set
        {
            mCount = value;
            // Zero or negative counts show the check mark and hide the label, though the label
            // text is still updated.
            if (value <= 0)
            {
                checkSprite.alpha = 1f;
                countLabel.alpha = 0f;
            }
            else
            {
                checkSprite.alpha = 0f;
                countLabel.alpha = 1f;
            }

            countLabel.text = mCount.ToString();
        }
    }

    int blockWidth;
    int blockHeight;

    /// <summary>
    /// The block size must be set before targetColor, because its setter sizes the sprite from
    /// these fields.
    /// </summary>
    void Awake()
    {
        blockWidth = 32;
        blockHeight = 35;
        targetColor = ETileColor.Red;
   
        count = 0;
    }
    
    public void addDepth(int _addedValue)
    {
        colorSprite.depth += _addedValue;
        checkSprite.depth += _addedValue;
        countLabel.depth  += _addedValue;
    }
}
