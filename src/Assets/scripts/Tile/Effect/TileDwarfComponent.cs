// 난쟁이 오브젝트의 컴포넌트
using System;
using UnityEngine;

// 얼음 난쟁이에 대한 처리
public class TileDwarfComponent : MonoBehaviour
{
    private UILabel dwarfCountLabel;
    private UISprite dwarfCountBGSprite;
    private UISprite dwarfEyeSprite;
    private StopMotionSprite dwarfEyeAnimation;
    private UISprite dwarfAddedSprite;
    
    private int mDwarfCount = 0;                // 난쟁이에 적용되어있는 수
    private int mDwarfID = 0;                   // 난쟁이의 식별ID
    
    void Awake()
    {
        AtlasLoader loader = AtlasLoader.Loader;

        // Places the counter 41% of a tile to the right and below the center; an 80×80 tile gives
        // (32.8, -32.8).
        Vector3 inner = GameManager.Instance.GetTileSize();
        inner.y *= -0.41f;
        inner.x *= 0.41f;

        // 난이이 카운팅 텍스트에 대한 처리
        this.dwarfCountLabel = NGUITools.AddWidget<UILabel>(gameObject);
        this.dwarfCountLabel.font = loader.forText;
        this.dwarfCountLabel.fontSize = 20;
        this.dwarfCountLabel.depth = 14;
        this.dwarfCountLabel.transform.localPosition = inner;

        // 카운팅 텍스트 배경에 대한 처리
        this.dwarfCountBGSprite = NGUITools.AddSprite(gameObject, loader.atlas, "dwarf_counting");
        this.dwarfCountBGSprite.MakePixelPerfect();
        this.dwarfCountBGSprite.depth = 13;
        this.dwarfCountBGSprite.transform.localPosition = inner;

        // double 난쟁이 처리
        Vector3 size = GameManager.Instance.GetTileSize();
        this.dwarfAddedSprite = NGUITools.AddSprite(gameObject, loader.atlas, "double_ice_dwarf");
        this.dwarfAddedSprite.width = GameManager.Instance.tileWidth;
        this.dwarfAddedSprite.height = GameManager.Instance.tileHeight;
        this.dwarfAddedSprite.depth = 11;

        // 난쟁이의 눈깔 처리
        dwarfEyeSprite = NGUITools.AddSprite(this.gameObject, loader.atlas, "eye_0");
        dwarfEyeSprite.depth = 10;

        // One time in three the eye is a still frame picked from eye_0 to eye_6; otherwise it
        // becomes a looping random animation.
        int v = UnityEngine.Random.Range(0, 3);

        if (v == 0)
        {
            dwarfEyeSprite.width = GameManager.Instance.tileWidth;
            dwarfEyeSprite.height = GameManager.Instance.tileHeight;
            int n = UnityEngine.Random.Range(0, 7);
            string name = "eye_" + n;
            dwarfEyeSprite.spriteName = name;
        }
        else
        {
            dwarfEyeSprite.MakePixelPerfect();
            dwarfEyeAnimation = dwarfEyeSprite.gameObject.AddComponent<StopMotionSprite>();
            dwarfEyeAnimation.frameCount = 7;
            float frameTime = UnityEngine.Random.Range(0.5f, 1.3f);
            // A 1-in-1000 roll gives this dwarf a fast 0.08 s frame time instead of the usual
            // 0.5–1.3 s.
            int h = UnityEngine.Random.Range(0, 1000);
            if (h == 0)
            {
                frameTime = 0.08f;
            }
            dwarfEyeAnimation.frameTime = frameTime;
            dwarfEyeAnimation.isRepeat = true;
            dwarfEyeAnimation.nameFormat = "eye";
            dwarfEyeAnimation.forceWidth = (int)size.x;
            dwarfEyeAnimation.forceHeight = (int)size.y;
            dwarfEyeAnimation.randomAnimation = true;
            dwarfEyeAnimation.startAnimation();
        }
    }

    // 난쟁이 오브젝트 스프라이트의 투명도 조절
    public float alpha
    {
        set {
            // Only the eye and double sprites fade; the count label and its background keep their
            // alpha.
            dwarfEyeSprite.alpha = value;
            dwarfAddedSprite.alpha = value;
        }
        get { return dwarfEyeSprite.alpha; }
    }
    // 난쟁이의 Identity Number 지정
    public int dwarfID
    {
        set {
            mDwarfID = value;
        }
        get {
            return this.mDwarfID;
        }
    }
    // 난쟁이의 수
    public int dwarfCount
    {
        set {
            this.mDwarfCount = value;
            this.dwarfCountLabel.text = this.mDwarfCount.ToString();
            bool active = true;
            // A count of exactly 1 hides the label, its background and the double sprite; any
            // other value, including 0, shows them.
            if (this.mDwarfCount == 1)
            {
                active = false;
            }
            this.dwarfCountLabel.gameObject.SetActive(active);
            this.dwarfCountBGSprite.gameObject.SetActive(active);
            this.dwarfAddedSprite.gameObject.SetActive(active);
        }
        get
        {
            return this.mDwarfCount;
        }
    }

    // 난쟁이 오브젝트에 속해있는 컴포넌트의 Depth를 일괄 높인다.
    public void addDepth(int _depth)
    {
        // Shifts every widget by the same amount, so their relative order (eye 10, double 11,
        // background 13, label 14) is kept.
        this.dwarfCountLabel.depth += _depth;
        this.dwarfCountBGSprite.depth += _depth;
        this.dwarfEyeSprite.depth += _depth;
        this.dwarfAddedSprite.depth += _depth;
    }
    void OnDestroy()
    {
        // The widgets are separate child objects, so each one is destroyed explicitly along with
        // this component.
        Destroy(dwarfCountLabel.gameObject);
        Destroy(dwarfCountBGSprite.gameObject);
        Destroy(dwarfAddedSprite.gameObject);
        Destroy(dwarfEyeSprite.gameObject);
    }
}
