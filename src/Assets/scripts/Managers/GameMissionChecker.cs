using UnityEngine;

public class GameMissionChecker {

	private bool mHiddenMission = false;
	private bool mEnableMission = false;
	private ETileType mCheckTileType;
	private ETileColor mCheckTileColor;
	private bool mIsCheckColor;
	private int mCurrentCount = 0;
	private int mMaxCount;
	private int addedCount;
	private int mStoredCount = 0;

	public GameMissionChecker(){
		// 미션 클래스 초기화
	}


	public ETileType checkTileType{
		get{
			return mCheckTileType;
		}
	}

	public ETileColor checkTileColor{
		get{
			return mCheckTileColor;
		}
	}

	public int currentCount{
		get{
			return mCurrentCount;
		}
	}

	public int maxCount{
		get{
			return mMaxCount;
		}
	}

	public int storedCount{
		get{
			return mStoredCount;
		}
	}



	public void setNormalMission(ETileColor _color, int _maxCount, bool _hiddenMission)
    {
		mCheckTileType = ETileType.Normal;
		mCheckTileColor = _color;
		addedCount = 1;
		mIsCheckColor = true;
		mMaxCount = _maxCount;
		mHiddenMission = _hiddenMission;
	}

	// 미션이 달성 되었는지 판단
	// t : 확인 할 타일
	public bool canMissionAchieved(Tile _t, bool _readyMission){
		// 미사용 미션이면
		if (!missionEnable && _readyMission) {
			return false;
		}
		
		// 이미 미션 완료
		if (missionCleared) {
			return false;
		}
		
		// 미션 조건 만족 안됨 (타일 종류)
		if (_t.getTileType () != mCheckTileType) {
			return false;
		}
		
		if (mIsCheckColor) {
			// 타일 색깔 일치 안함
			if (_t.getTileColor () != mCheckTileColor) {
				return false;
			}
		}
		
		return true;
	}

	// 미션이 달성 되었는지 판단하고 지정된 카운트를 증가시킴
	public bool checkMissionAdded(){
		// 이미 미션 완료
		if (missionCleared) {
			return false;
		}

		// Pending plus committed progress may never pass mMaxCount; e.g. max 5, current 3, stored
		// 2 refuses further adds.
		if (mCurrentCount + mStoredCount >= mMaxCount) {
			return false;
		}

		mStoredCount += addedCount;
		return true;
	}

	// 해당 증가치만큼 미션 완료 수치를 증가
	public void setMissionAchieved(){
		// Commits the pending count, clamped to mMaxCount, then clears it so a later call adds
		// nothing twice.
		mCurrentCount += mStoredCount;
		if (mCurrentCount > mMaxCount) {
			mCurrentCount = mMaxCount;
		}
		mStoredCount = 0;
	}



	// 미션 달성처리가 되었는지 판단
	public bool missionCleared{
		get{
			return mCurrentCount >= mMaxCount;
		}
	}

	public bool missionEnable{
		get{ return mEnableMission; }
		set {
			mEnableMission = value;
		}
	}

	public bool missionHidden{
		get{ return mHiddenMission; }
		set {
			mHiddenMission = value;
		}
	}


}
