/*
 * Forwards a click to StageManager.PlayClickEvent, at most once per SetClickable(true).
 */
using UnityEngine;

// 關卡欄位的點擊區：開始傳教按鈕出現後，點擊目前的關卡即開始傳教
public class StageClickBoard : MonoBehaviour
{
    [Header("可否點擊")]
    public bool clickable;

    private StageManager manager;

    void Start()
    {
        manager = FindObjectOfType(typeof(StageManager)) as StageManager;
        UGUIClickListener.Init(gameObject, ClickEvent);
    }

    public void SetClickable(bool canClick)
    {
        clickable = canClick;
    }

    void ClickEvent(UGUIClickListener ev)
    {
        if (!clickable)
            return;

        // The flag is cleared before forwarding, so repeated clicks cannot call the manager again.
        clickable = false;
        manager.PlayClickEvent(ev);
    }
}
