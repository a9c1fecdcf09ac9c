using UnityEngine;
using Boomlagoon.JSON;
using System.Collections.Generic;
using System;

public class GameSceneEffectManager : SceneEffectManager {

	[SerializeField] 
	public ParticleSystem rock;
	
	[SerializeField] 
	// Normal(4개) tile vanish effect
	public GameObject objM4Effect;

	[SerializeField] 
	// Special(Prism) tile vanish effect
	public ParticleSystem m5Effect;	

	[SerializeField] 
	// Special(Prism) tile flyer effect
	public GameObject objM5FlyerEffect;

	[SerializeField] 
	// Special(Nuclear) tile vanish effect
	public ParticleSystem m6Effect;

	[SerializeField] 
	// Special(Normal4) tile Make center effect
	public ParticleSystem m4CenterEffect;
	
	[SerializeField] 
	// Special(Nuclear) tile Make center effect
	public ParticleSystem m6CenterEffect;

	[SerializeField] 
	// Special(Normal) tile Make shatter effect
	public ParticleSystem m4MakeEffect;

	[SerializeField] 
	// Special(Prism) tile Make vanish effect
	public GameObject objM5MakeEffect;
	
	[SerializeField] 
	// Special(Bolt) tile Make vanish effect
	public GameObject objM6MakeEffect;

	[SerializeField] 
	// Special(Nuclear) tile Make vanish effect
	public GameObject objNuclearMakeEffect;

	[SerializeField] 
	// 타일 체크 후 매칭 가능한 블록들에 대한 효과
	public ParticleSystem checkEffect;

	[SerializeField] 
	// 타일 체크 후 블로킹 된 블록에 대한 효과
	public ParticleSystem checkBlockEffect;

	[SerializeField] 
	// 매치 성공한 블록 자리에 나타나는 효과
	public GameObject objComboHitEffect;

	[SerializeField] 
	// 3매치 했을 경우 효과
	public ParticleSystem m3Effect;

	[SerializeField] 
	// 힌트 아이템 사용시 효과
	public ParticleSystem hintEffect;

	[SerializeField]
	// Star4 mission 의 첫번째 Star Open 됬을때 Effect
	public ParticleSystem unlockStar;
	
	[SerializeField] 
	// Star4 mission 의 두번째 Star Open 됬을때 Effect
	public ParticleSystem removeBush;

	[SerializeField] 
	// Star4 mission 의 세번째 Star Open 됬을때 Effect
	public ParticleSystem removeWire;

	[SerializeField] 
	// Star4 미션 성공 Ending에서 블록 매칭 되는 Effect
	public ParticleSystem endingBlockMatch;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 블록 사라짐 Effect
	public ParticleSystem endingBlockDisappear;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 UI 반짝거림 Effect
	public ParticleSystem endingUITwinkle;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 블록이 Star로 날아감 Effect
	public ParticleSystem endingFlyToBlock;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 라인 Red Effect
	public ParticleSystem endingFlyOutRed;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 라인 Blue Effect
	public ParticleSystem endingFlyOutBlue;
	
	[SerializeField] 
	// Star4 미션 성공 Ending에서 라인 Green Effect
	public ParticleSystem endingFlyOutGreen;

	[SerializeField]
	// Swamp4 미션 성공하고 흙더미를 제거하는 폭탄블록이 swamp를 없앨 때
	public ParticleSystem swampEatBomb;
	
	[SerializeField] 
	public ParticleSystem portalIn;
	
	[SerializeField] 
	public ParticleSystem portalOut;

	[SerializeField]
	// 스코어 10만점 단위로 넘어갈 때
	public ParticleSystem collectMoney;

	[SerializeField]
	public ParticleSystem breakIce;
	
	[SerializeField]
	public ParticleSystem breakVirus;

	[SerializeField]
	public ParticleSystem breakWeakVirus;

	[SerializeField]
	public ParticleSystem removeVirusBush;

	[SerializeField]
	// boss Attack 할때 style 별 Effect
	public ParticleSystem bossAttack;
	
	[SerializeField]
	// boss Attacked Effect
	public ParticleSystem bossAttacked;
	
	[SerializeField]
	// Score 미션 완료시 합쳐지는 효과
	public ParticleSystem targetScoreGet;
	
	[SerializeField]
	// Dwarf 미션 완료시 합쳐지는 효과
	public ParticleSystem targetDwarfGet;
	
	[SerializeField]
	// Shadow 미션 완료시 합쳐지는 효과
	public ParticleSystem targetShadowGet;
	
	[SerializeField]
	// 블록 깨기 미션 완료시 합쳐지는 효과
	public ParticleSystem targetMissionGet;
	
	[SerializeField]
	// target score case 블록이 목표까지 갈 때 출발하면서의 Effect
	public ParticleSystem targetEffectHit;

	[SerializeField]
	// 폭탄이 합쳐질 때 합쳐지는 블록에서 나타나는 효과
	public ParticleSystem diamondBombCenter;

	[SerializeField]
	// 가로줄 세로줄이 합쳐질 때 나타나는 효과
	public ParticleSystem crossEffectCenter;

	[SerializeField]
	// 가로세로줄이 합쳐질 때 나타나는 효과
	public ParticleSystem crossEffectBigCenter;

	[SerializeField]
	// 콤보아이콘이 켜질 때
	public ParticleSystem comboOnEffect;

	[SerializeField]
	// 미션 성공 했을때 성공 Effect
	public GameObject objGameSuccess;
	
	[SerializeField]
	// 미션 실패 했을때 실패 Effect
	public ParticleSystem gameFailed;
	
	[SerializeField]
	// Result 가 나올때 별 effect
	public GameObject objResultStar;
	
	[SerializeField]
	// PopupBooster를 클릭했을 때 선택 되어지는 효과
	public ParticleSystem bombAim;
	
	[SerializeField]
	// 폭탄 PopupBooster를 클릭했을 때 선택 되어지는 효과
	public ParticleSystem normalAim;
	
	[SerializeField]
	public ParticleSystem comboAim;
	
	[SerializeField]
	// 별 획득했을 때 발생하는 효과
	public ParticleSystem starGetEffect;

	[SerializeField]
	// Decay 되는 블록이 없어지는 효과
	public ParticleSystem decayBlockRemoved;
	
	[SerializeField]
	// Decay 되는 블록이 맵을 벗어나는 효과
	public ParticleSystem decayBlackFlyer;
	
	[SerializeField]
	// Decay 되는 블록이 타겟 색깔에 머무는 구역 안의 효과
	public ParticleSystem decayArea;
	
	[SerializeField]
	// Decay 되는 블록이 타겟 색깔에 머무르면 방향표시 효과
	public GameObject objDecayAimed;
	
	[SerializeField]
	// boss Mode 실패시 어둡게 깔리는 Effect
	public ParticleSystem bossModeFailed;

	[SerializeField]
	// 블록 섞기 아이템 사용시 돌아가는 이펙트
	public ParticleSystem shuffle;

	[SerializeField]
	// 엔딩 이펙트 
	public GameObject objGameEnding;

	[SerializeField]
	public GameObject objPickaxeUse;



	public GameObject objComboCrossEffect;
	public GameObject objComboBigBombEffect;
	public GameObject objComboBigCrossEffect;

	public GameObject objVerticalEffect;
	public GameObject objHorizontalEffect;
	public GameObject objDiagonalEffect;


	private Dictionary<int, GameObject> preloadedComboEffectDic;

	public ParticleSystem moveupItemEffect;

	public GameObject objDoubleRockHit;
	private int maxRow = 0;
	private GameObject selectedTargetEffectByType;

	/// <summary>
	/// Column-major index; e.g. maxRow 9, row 2, col 3 gives 3*9+2 = 29. The row count is read
	/// lazily on first use.
	/// </summary>
	private int indexOf(int _row, int _col){
		if(maxRow == 0) {
			Debug.LogWarning("initialize maxRow");
			maxRow = GameManager.mapData.getRow();
		}
		return _col*maxRow + _row;			
	}

	/// <summary>
	/// Hides the base accessor; the cast throws if the base singleton is not this type.
	/// </summary>
	public static new GameSceneEffectManager Instance{ get { return (GameSceneEffectManager)SceneEffectManager.Instance;}}


	protected override void initEffectManager(){
		base.initEffectManager();
		PoolingEffect(GameManager.mapData.firstSuccessType);
	}

	/// <summary>
	/// Chooses the success-type effect used by makeTargetEffect and warms the pools. Success types
	/// not listed return early, so the combo effects are not pre-pooled either.
	/// </summary>
	private void PoolingEffect(EGameSuccessType _successType){
				
		// Target 완료시 나타나는 Effect 생성 시작
		ParticleSystem effect = null;
		switch(_successType){

		case EGameSuccessType.OverScore :
			effect = targetScoreGet;
			break;
		
		case EGameSuccessType.KillEveryMonster :
			effect = targetShadowGet;
			break;
		
		case EGameSuccessType.ShootDwarf :
			effect = targetDwarfGet;
			break;
		
		case EGameSuccessType.AchieveMission :
			effect = targetMissionGet;
			break;

		case EGameSuccessType.GatherMarble :
		case EGameSuccessType.BreakMirror :
			effect = targetMissionGet;
			break;
			
		}

		// Leaves selectedTargetEffectByType unchanged, so makeTargetEffect needs an earlier
		// successful call.
		if( effect == null ){
			return;
		}
		
		int row = GameManager.mapData.getRow();
		int col = GameManager.mapData.getCol();
		int maxMatrics = row*col;
		
		selectedTargetEffectByType = effect.gameObject;
		CreateEffectToPool(selectedTargetEffectByType.gameObject, 20);
		// Target 완료시 나타나는 Effect 생성 끝

		// Combo shot
		CreateEffectToPool(objComboHitEffect.gameObject, 20);
		CreateEffectToPool(targetEffectHit.gameObject, 20);
		CreateEffectToPool(objComboCrossEffect.gameObject, 10);
		CreateEffectToPool(objComboBigCrossEffect.gameObject, 5);
		CreateEffectToPool(objComboBigBombEffect.gameObject, 3);

		CreateEffectToPool(m3Effect.gameObject, 10);
		CreateEffectToPool(objM5FlyerEffect.gameObject, 10);
	}

	/// <summary>
	/// Switches the target effect to the score one and pools another batch of every combo effect.
	/// </summary>
	public void resetTargetEffectToScore(){
		PoolingEffect(EGameSuccessType.OverScore);
	}

	/// <summary>
	/// All copies are created before any is returned, so no Instantiate call here can be served by
	/// a copy handed back in this same loop.
	/// </summary>
	private void CreateEffectToPool(GameObject obj, int count) {
		List<GameObject> li = new List<GameObject>();
		for (int i=0; i<count; i++) {
			GameObject o = GameObjectPool.Instantiate(obj);
			o.transform.parent = transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localScale = Vector3.one;
			li.Add(o);
		}
		foreach (GameObject o in li) {
			GameObjectPool.Destroy(o);
		}
		li.Clear();
	}
	
	public GameObject makeComboEffect(Vector3 position){
		GameObject newParticle = GameObjectPool.Instantiate(objComboHitEffect);
		
		newParticle = SetPosition(newParticle, position, transform);
		
		return newParticle;
	}
	

	private void madeComboEffectEnded(GameObject _obj){
		_obj.SetActive(false);
	}

	/// <summary>
	/// Uses whichever target effect PoolingEffect last selected.
	/// </summary>
	public GameObject makeTargetEffect(Vector3 _dest){
		GameObject newParticle = GameObjectPool.Instantiate(selectedTargetEffectByType); 
		
		newParticle = SetPosition(newParticle, _dest, transform);
		
		return newParticle;
	}

	
	public GameObject makeCrossEffect(Vector3 _dest, EAnimatingType animatingType){
		
		GameObject newParticle = null;
		
		if(animatingType == EAnimatingType.BigCross){
			newParticle = GameObjectPool.Instantiate(objComboBigCrossEffect);
		}else if(animatingType == EAnimatingType.Vertical){
			newParticle = GameObjectPool.Instantiate(objVerticalEffect);
		}else if(animatingType == EAnimatingType.Horizontal){
			newParticle = GameObjectPool.Instantiate(objHorizontalEffect);
		}else if(animatingType == EAnimatingType.Diagonal){
			newParticle = GameObjectPool.Instantiate(objDiagonalEffect);
		}else{
			newParticle = GameObjectPool.Instantiate(objComboCrossEffect);
		}
				
		newParticle = SetPosition(newParticle, _dest, transform);

		return newParticle;
	}

	public GameObject ShowBigBombEffect(Vector3 pos) {
		
		GameObject newParticle = GameObjectPool.Instantiate(objComboBigBombEffect);
		
		newParticle = SetPosition(newParticle, pos, transform);
		
		return newParticle;
	}


	/// <summary>
	/// callBack must be an instance method of a Component. The tween calls it by method name on
	/// that component's GameObject, so a lambda or static method leaves c null and fails at
	/// c.gameObject.
	/// </summary>
	public TweenPosition MakeFlyingEffect(GameObject _prefab, Vector3 _start, Vector3 _end, float _moveTime, Action<TweenPosition> callBack){
		GameObject obj = makeEffectObj(_prefab, _start, this.gameObject, false);
		TweenPosition tp = TweenPosition.Begin(obj, _moveTime, _end);
		tp.callWhenFinished = callBack.Method.Name;
		
		Component c = callBack.Target as Component;
		tp.eventReceiver = c.gameObject;
		
		return tp;
	}
}
