/*
 * Resizes an NGUI sprite through its local scale so it keeps the aspect ratio of its atlas region
 * and fits DesiredSize, both in the editor and in play mode. It recomputes at start and then, from
 * Update or LateUpdate, either every frame or only when the sprite name or DesiredSize changes.
 */
using UnityEngine;
[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class UISpriteSizeFit : MonoBehaviour
{
    public Vector2 DesiredSize;

    private string lastSpName = string.Empty;
    public bool useLateUpdate;//使用LateUpdate监听
    public bool continuousUpdate;//长期监听
    private Vector2 preDisiredSize;
    public bool fixedX;//优先固定宽度
    public bool fixedY;//优先固定高度
    UISprite sp;
    public void Awake()
    {
        sp = GetComponent<UISprite>();
    }
    void Start()
    {
        UpdateSpSize();
    }
    void UpdateSpSize()
    {
        lastSpName = sp.spriteName;
        if (sp.mainTexture != null)
        {
            var v = Vector3.one;
            var uv = NGUIMath.ConvertToPixels(sp.outerUV, sp.mainTexture.width, sp.mainTexture.height, true);
            // A zero size returns before preDisiredSize is stored, so the change check keeps
            // retrying on later frames.
            if (uv.width == 0 || uv.height == 0 || DesiredSize.x == 0 || DesiredSize.y == 0)
                return;
            var rate = uv.width / uv.height;
            var desRate = DesiredSize.x / DesiredSize.y;
            // fixedX wins. Otherwise width is fixed when fixedY is off and the region is at least
            // as wide as the target ratio, so a 200 by 100 region with DesiredSize 100 by 100
            // becomes 100 by 50.
            if (fixedX || !fixedY && rate >= desRate)
            {
                v.x = DesiredSize.x;
                v.y = v.x / rate;
            }
            else
            {
                v.y = DesiredSize.y;
                v.x = v.y * rate;
            }
            transform.localScale = v;
            preDisiredSize = DesiredSize;
        }
    }

    void Update()
    {

        if (!useLateUpdate)
            tryRefresh();
    }
    void tryRefresh()
    {
        if (continuousUpdate)
            UpdateSpSize();
        else if (sp.spriteName != lastSpName || preDisiredSize != DesiredSize)
        {
            UpdateSpSize();
        }

    }
    public void LateUpdate()
    {
        if (useLateUpdate)
            tryRefresh();
    }
}
