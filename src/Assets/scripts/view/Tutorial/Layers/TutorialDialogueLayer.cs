/*
 * A tutorial dialogue popup with a dwarf face and an OK button. setTutorialData splits the
 * dialogue on '#' into body text and an optional button caption, picks the face sprite, hides both
 * labels and plays the popup sound. setTextLate later fills and reveals the labels, falling back
 * to the localized "okay" caption, and calls stopGame. okButtonClicked ends the tutorial.
 */
using UnityEngine;

public class TutorialDialogueLayer : TutorialLayer
{
    public GameObject dialogueObject;
    public UILabel label;
    public UISprite bgSprite;
    public UISprite faceSprite;
    public UILabel buttonLabel;
    public UIButton okButton;

    public bool makeGuideLayer = false;
    
    string buttonString;
    string labelString;

    public override void setTutorialData(TutorialData _data)
    {
        base.setTutorialData(_data);

        // label setting
        string[] dialogueArray = _data.dialogue.Split('#');
        // Without a '#', index 1 is out of range; the exception is swallowed and buttonString
        // keeps its earlier value.
        try
        {
            buttonString = dialogueArray[1];
        }
        catch (System.Exception e)
        {
        }
        
        labelString = dialogueArray[0];

        // dwarf face

        string facePrefix = "tutorial_dwarf_";
        // Face types not listed keep the bare prefix "tutorial_dwarf_" as the sprite name.
        switch (_data.faceType)
        {
            case ETutorialFaceType.Normal:
                facePrefix += "normal";
                break;
            case ETutorialFaceType.Smile:
                facePrefix += "happy";
                break;
            case ETutorialFaceType.Sad:
                facePrefix += "sad";
                break;
        }

        faceSprite.spriteName = facePrefix;
        faceSprite.MakePixelPerfect();
        // The labels stay invisible until setTextLate sets alpha back to 1.
        buttonLabel.alpha = 0.0f;
        label.alpha = 0.0f;
		// translate없는 일본어 처리를 위해서 보통 폰트보다 1작게 강제로 설정한다.
		if(Localization.language == "Japanese"){
			label.fontSize = 18;
		}			
        SoundManager.playGameSceneSound(EGameSceneSound.TutorialPopupAppear);
    }

    public void setTextLate()
    {
        if (!string.IsNullOrEmpty(buttonString))
            buttonLabel.text = buttonString;
        else
            buttonLabel.text = Localization.Get("okay");
        label.text = labelString;
        buttonLabel.alpha = 1.0f;
        label.alpha = 1.0f;
        
        // The game is stopped only once the text is shown.
        stopGame();
    }

    public void setOkButtonVisible(bool _value)
    {
        okButton.gameObject.SetActive(_value);
    }

    public void okButtonClicked()
    {
        SoundManager.playGameSceneSound(EGameSceneSound.CommonButtonClick);
        tutorialEnd();
    }
    
}
