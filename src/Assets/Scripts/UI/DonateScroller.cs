/*
 * Moves the top element up as the scroll content's Y grows, in proportion: it sits at zero at or
 * below 0 and is capped at 250 units from 3000 on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonateScroller : MonoBehaviour
{
    private const float limitY = 250f;
    private const float syncRange = 3000f;
    public RectTransform top;
    public ScrollRect scroller;

    public void Start()
    {
        scroller.onValueChanged.AddListener(TopPartHeightSync);
    }

    public void TopPartHeightSync(Vector2 normalizedPosition)
    {
        float posY = scroller.content.anchoredPosition.y;
        if(posY <= 0f)
        {
            top.anchoredPosition = Vector2.zero;
            return;
        }

        if(posY >= syncRange)
        {
            top.anchoredPosition = Vector2.up * limitY;
            return;
        }

        // Example: a content Y of 1200 gives 250 * (1200/3000) = 100.
        top.anchoredPosition = Vector2.up * limitY * (posY / syncRange);
    }
}
