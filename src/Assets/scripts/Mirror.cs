using UnityEngine;

/// <summary>
/// A shadow on one tile that takes hits until its count reaches zero. After dead() the count is -1.
/// </summary>
public class Mirror : MonoBehaviour
{

    public UISprite shadowSprite;
    public int count = 0;
    int maxCount;
    int mXDropValue;   // 확인 결과 drop 의 x는 항상 0 이라서 필요없음.
    int mYDropValue;

    public int xDropValue
    {
        set { mXDropValue = value; }
    }

    public int yDropValue
    {
        set { mYDropValue = value; }
    }

    // Use this for initialization
    void Awake()
    {
        // Overwrites any shadowSprite set in the inspector with this object's own UISprite.
        shadowSprite = gameObject.GetComponent<UISprite>();
        shadowSprite.depth = 2;
    }
    
    // 상점에서 갈아낸 개수가 shadowDataID 로 들어옴. 이때 새로운 스프라이트 이름을 반환하게 함.
    public static string shadowSrc(int _count)
    {
        // Count 3 gives "hit_2", and count 1 gives "hit_0".
        return "hit_" + (_count - 1);
    }

    public void setCoordData(StCoordData _coord)
    {
        gameObject.transform.localPosition = Utility.PositionWithRowNCol(_coord.row, _coord.col);
        count = _coord.id;
        maxCount = _coord.id;

        resetSprite();

        Vector3 _tileSize = GameManager.Instance.GetTileSize() * 1.07f;

        // The sprite is 7% larger than a tile, truncated to int: an 80 by 80 tile gives 85 by 85.
        shadowSprite.width  = (int)_tileSize.x;
        shadowSprite.height = (int)_tileSize.y;
    }

    void resetSprite()
    {
        shadowSprite.spriteName = shadowSrc(count);
    }

    // 파괴된 그림자 개수를 반환함.
    public int attack(int _count)
    {
        // -1 means dead() already ran, so the hit counts for nothing and plays no sound. A count
        // of 0 still passes and goes to dead().
        if(count < 0) return 0;

        SoundManager.playGameSceneSound(EGameSceneSound.ObstacleMirror);
        int _prevCount = count;

        // Clamped at 0 so the returned number never exceeds what was left.
        count -= _count;
        if (count < 0)
            count = 0;

        // _count 가 2이고, _prevCount 가 1 이어서, count = 0 으로 만든 경우 dead() 되면,
        // 실제로 부순 수는 2가 아닌 1임.
        int _brokenCount = _prevCount - count;
        
        if (count > 0)
        {
            resetSprite();
        }
        else
        {
            dead();
        }
            
        return _brokenCount;
    }

    // m_xGravityValue, m_yGravityValue(전역변수, 게임씬매니저): AcceptHit 가 실행될때 shadow 에 의해서 그래비티 값이 결정됨. 
    // 그래비티 값이 적용되는 블럭은 드랍이 끝난 다음에 스왑으로 다시 내려가게 됨.
    // 해당 1,2 가 빠지면 이미 그래비티 값은 0으로 바뀌어 있기 때문에, 월드 좌표에 구슬을 원위치 시킴.
    // while 문의 조건에서 donematch 의 결정에 변수들을 전역변수로 조정해야 됨.
    private void dead()
    {
        // -1 makes later attacks return 0 while isDead stays true.
        count = -1;

        float _animationTime = 0.6f;

        Vector3 curPos = gameObject.transform.localPosition;

        Vector3 _screenSize = Utility.WindowSize;
        // Falls 20% of the screen height, drifting sideways within 7.5% of the width.
        float _xValue = Random.Range(_screenSize.x * -0.075f, _screenSize.x * 0.075f);
        float _yValue = _screenSize.y * -0.2f;
        Vector3 _destination = curPos + new Vector3(_xValue, _yValue, 0);

        TweenPosition __pos = TweenPosition.Begin(gameObject, _animationTime, _destination);
        __pos.steeperCurves = true;
        __pos.method = UITweener.Method.EaseIn;
        
        TweenAlpha __alpha = TweenAlpha.Begin(shadowSprite.gameObject, _animationTime, 0.7f);
        __alpha.method = UITweener.Method.EaseIn;
        
        // Called by name when the tween finishes, so fadeEnded must keep this name.
        __alpha.callWhenFinished = "fadeEnded";
        __alpha.eventReceiver = this.gameObject;
    }
    
    void fadeEnded()
    {
        shadowSprite.alpha = 0f;
    }
    
    public bool isDead
    {
        // True both for 0 and for the dead marker -1.
        get { return count <= 0; }
    }
}
