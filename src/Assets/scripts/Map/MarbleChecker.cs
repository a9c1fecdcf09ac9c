/// <summary>
/// Counts marbles for one marble data entry: how many are visible on the map, how many have been
/// collected, and how many were taken off the map while being collected. Collection is complete
/// once the collected count reaches the data's requireCount.
/// </summary>
public class MarbleChecker
{
    MarbleData data;
    
    int mGetMarbleCount;
    int mRemovedMarbleCount;       // 보여지기 위해 제거되었던 마블의 개수
    int mCurrentMarbleCount;   // 맵 위에 보이는 마블의 개수
    
    public MarbleChecker(int _index){
        data = GameDataManager.Instance.getMarbleData(_index);
        if(data == null){
            CGLog.Error("CANNOT FIND MARBLEDATA");
        }
        
        mGetMarbleCount = 0;
        mRemovedMarbleCount = 0;
        mCurrentMarbleCount = 0;
    }
    
    public void marbleMake(int _count)
    {
        mCurrentMarbleCount += _count;
    }
    
    public int marbleGet(int _count)
    {
        // Only checks that some marbles are visible, yet the whole _count is still moved, so
        // current 1 and _count 2 leave current at -1 and removed at 2. The collected total grows
        // either way, e.g. 3 and then 2 more returns 5.
        if(mCurrentMarbleCount > 0)
        {
            mCurrentMarbleCount -= _count;
            mRemovedMarbleCount += _count;
        }
        mGetMarbleCount += _count;
        return mGetMarbleCount;
    }
    
    public bool isGetAllMarble {
        get{
            if(mGetMarbleCount >= data.requireCount) return true;
            return false;
        }
    }
    
    // 보여지기 위해 없어졌던 마블을 다시 만들어 냄.
    // 성공 조건이 만들어진 경우 실행됨
    public void marbleRemoveEnd()
    {
        // Only the removed counter is reset; currentMarbleCount is left as it is.
        mRemovedMarbleCount = 0;
    }
    
    public int currentMarbleCount{get{return mCurrentMarbleCount;}}
    
    public int removedMarbleCount{get{return mRemovedMarbleCount;}}
    public int getMarbleCount{get{return mGetMarbleCount;}}
    
    public MarbleData marbleData{get{return data;}}
}
