using UnityEngine;

// 결과창에서 넘어가는 버튼에 붙어 있는 스크립트
public class ResultNextButton : MonoBehaviour 
{
	void OnClick()
	{
		if(GameManager.Instance.gameStartNextOrCurrent(true) == false)	// 다음 스테이지 데이터를 얻다가 실패
		{
			Application.LoadLevel("map");	// 첫 화면으로 이동
		}
		else
		{
			Application.LoadLevel("game");	// 게임 씬으로 이동
		}
	}
}
