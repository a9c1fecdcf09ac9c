/*
 * Score is a plain record of stage, star and score values. ScoreManager turns an XML node of point
 * values into a dictionary keyed by EScoreAddType. setData must run before score is asked, since
 * the dictionary starts empty. score returns the flat value for a type, or, when given a count
 * above 0, the matching per-hit value times the count plus the type's own value. endingScoreType
 * and bombHitType map tile and shot types onto the dictionary keys those lookups use.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

// 스코어 데이터 class
public class Score
{
    public int stage;
    public int star;
    public int score;

    public Score(int _stage, int _star, int _score)
    {
        stage = _stage;
        star = _star;
        score = _score;
    }
}


/**
* @class ScoreManager
* @brief 점수를 계산하는 class
*/
public class ScoreManager
{
    /// <summary>
    /// Held only so addScoreOnDic can read from it during setData.
    /// </summary>
    private XmlNode node;

    // 점수를 담을 딕션너리
    private Dictionary<EScoreAddType, int> scoreDic;

    // 생성자
    public ScoreManager()
    {
        scoreDic = new Dictionary<EScoreAddType, int>();
    }

    // data 초기화
    public void setData(XmlNode _n)
    {
        node = _n;
        // Clearing first lets setData be called again; otherwise Dictionary.Add would throw on the
        // repeated keys.
        scoreDic.Clear();
        addScoreOnDic("match3", EScoreAddType.Match3);
        addScoreOnDic("match4", EScoreAddType.Match4);
        addScoreOnDic("match5", EScoreAddType.Match5);
        addScoreOnDic("match6", EScoreAddType.Match6);
        addScoreOnDic("match6big", EScoreAddType.Match6Big);

        addScoreOnDic("m4shoot", EScoreAddType.ShootM4);
        addScoreOnDic("m6shoot", EScoreAddType.ShootM6);
        addScoreOnDic("m6big_shoot", EScoreAddType.ShootM6Big);

        addScoreOnDic("bomb_hit", EScoreAddType.BombHit);
        addScoreOnDic("m5_hit", EScoreAddType.BombM5Hit);
        addScoreOnDic("m6big_hit", EScoreAddType.BombM6BigHit);


        addScoreOnDic("exp_line_shoot", EScoreAddType.ExpLineShoot);
        addScoreOnDic("exp_cross_shoot", EScoreAddType.ExpCrossShoot);
        addScoreOnDic("exp_diag_shoot", EScoreAddType.ExpDiagShoot);
        addScoreOnDic("exp_check_shoot", EScoreAddType.ExpCheckShoot);

        addScoreOnDic("explosive_hit", EScoreAddType.BombExplosiveHit);

        // The plain "ending" key feeds Ending_Star_Normal.
        addScoreOnDic("ending", EScoreAddType.Ending_Star_Normal);
        addScoreOnDic("ending_m4", EScoreAddType.Ending_M4);
        addScoreOnDic("ending_m5", EScoreAddType.Ending_M5);
        addScoreOnDic("ending_m6", EScoreAddType.Ending_M6);
        addScoreOnDic("ending_nuke", EScoreAddType.Ending_Nuke);

        addScoreOnDic("ending_exp_line", EScoreAddType.Ending_Line);
        addScoreOnDic("ending_exp_cross", EScoreAddType.Ending_Cross);
        addScoreOnDic("ending_exp_diag", EScoreAddType.Ending_CrossDiagonal);
        addScoreOnDic("ending_exp_check", EScoreAddType.Ending_Check);

        addScoreOnDic("jelly", EScoreAddType.MonsterAttack);
        addScoreOnDic("basket", EScoreAddType.BasketIn);
        addScoreOnDic("dwarf", EScoreAddType.HitDwarf);
        addScoreOnDic("oil", EScoreAddType.RemoveOil);
        addScoreOnDic("stone", EScoreAddType.RemoveStone);

        addScoreOnDic("wire", EScoreAddType.RemoveWire);
    }

    /// <summary>
    /// Maps a special tile to the score type for its end-of-stage bonus. Horizontal and vertical
    /// explosives share one type, as do the combo explosives and their matching shapes. Any other
    /// tile returns Invalid.
    /// </summary>
    public static EScoreAddType endingScoreType(ETileType _removingType)
    {
        EScoreAddType removingType = EScoreAddType.Invalid;
        
        switch (_removingType) {
        case ETileType.Bomb_M4:
            removingType = EScoreAddType.Ending_M4;
            break;
        case ETileType.Bomb_M5:
            removingType = EScoreAddType.Ending_M5;
            break;
        case ETileType.Bomb_M6:
            removingType = EScoreAddType.Ending_M6;
            break;
        case ETileType.Bomb_Clear:
            removingType = EScoreAddType.Ending_Nuke;
            break;
        case ETileType.Explosive_Hor:
        case ETileType.Explosive_Ver:
            removingType = EScoreAddType.Ending_Line;
            break;
        case ETileType.Explosive_3COMBO:
            removingType = EScoreAddType.Ending_Cross;
            break;
        case ETileType.Explosive_CrossDiagonal:
        case ETileType.Explosive_5COMBO:
            removingType = EScoreAddType.Ending_CrossDiagonal;
            break;
        case ETileType.Explosive_Chess:
        case ETileType.Explosive_7COMBO:
            removingType = EScoreAddType.Ending_Check;
            break;
        }
        
        return removingType;
    }

    private void addScoreOnDic(string _key, EScoreAddType _dicKey)
    {
        int value = Utility.XmlParseInt(node, _key);
        // A negative value leaves the type out of the dictionary, so a later flat lookup for it
        // warns and returns 0.
        if (value >= 0) {
            scoreDic.Add(_dicKey, value);
        }
    }

    // score 반환
    public int score(EScoreAddType _type)
    {
        return score(_type, 0);
    }

    // score 반환, 횟수에 반응하는 타입은 사용하지 않도록 : scoreWithBomb
    public int score(EScoreAddType _type, int _count)
    {
        if (_count <= 0) {
            if (!scoreDic.ContainsKey(_type)) {
                CGLog.Warning(_type + " isn't exist in dictionary.");
                return 0;
            }
            
            return scoreDic[_type];
        }

        return scoreWithBomb(_type, _count);
    }

    // 히트 타입 반환
    public EScoreAddType bombHitType(EScoreAddType _type)
    {
        EScoreAddType hitType = EScoreAddType.Invalid;
        
        switch (_type) {
        case EScoreAddType.ShootM5:
            hitType = EScoreAddType.BombM5Hit;
            break;
        case EScoreAddType.ExpLineShoot:
        case EScoreAddType.ExpCrossShoot:
        case EScoreAddType.ExpDiagShoot:
        case EScoreAddType.ExpCheckShoot:
            hitType = EScoreAddType.BombExplosiveHit;
            break;
        case EScoreAddType.ShootM6Big:
            hitType = EScoreAddType.BombM6BigHit;
            break;
        default:
            hitType = EScoreAddType.BombHit;
            break;
        }
        
        return hitType;
    }

    // 폭발당 스코어 반환
    private int scoreWithBomb(EScoreAddType _type, int _count)
    {
        // Example: ExpLineShoot with count 5, explosive_hit 10 and exp_line_shoot 50 gives 10 × 5
        // + 50 = 100. The hit type must be in the dictionary because the indexer is used directly,
        // but the shot type may be absent and then adds 0.
        EScoreAddType hitType = bombHitType(_type);

        int noneValue = scoreDic[hitType];
        int typeValue = scoreDic.ContainsKey(_type) ? scoreDic[_type] : 0;

        return (noneValue * _count) + typeValue;
    }
}
