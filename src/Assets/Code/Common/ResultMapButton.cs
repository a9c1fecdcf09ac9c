using UnityEngine;

// 이 스크립트는 결과창에서 맵 화면으로 가는 버튼에 적용되어 있다
public class ResultMapButton : MonoBehaviour 
{
	void OnClick()
	{

		Application.LoadLevel("map");
	}
}
