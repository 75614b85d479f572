/*
 * Builds an invisible UI Image under a given parent and counts clicks on it. Once the count
 * reaches maxClickTimes, it unlocks an item and destroys both the board and this component.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item_StoryClickBoard : MonoBehaviour
{
	public int maxClickTimes;

	public int currentClickTimes;

	public Image clickBoard;

	public Image Init(int maxClick, Transform parent, int siblingIndex, Vector2 rectPos, Vector2 rectSize)
	{
		maxClickTimes = maxClick;
		GameObject go = new GameObject("ItemCollection_Story", typeof(RectTransform));
		// The object stays inactive while it is configured and is activated only after the click
		// listener is attached.
		go.SetActive(false);
		clickBoard = go.AddComponent<Image>();
		clickBoard.rectTransform.SetParent(parent);
		clickBoard.rectTransform.SetSiblingIndex(siblingIndex);
		clickBoard.rectTransform.localScale = Vector3.one;
		clickBoard.rectTransform.anchoredPosition = rectPos;
		clickBoard.rectTransform.sizeDelta = rectSize;
		// The Image is fully transparent, so the board is not visible.
		clickBoard.color = new Color(0f, 0f, 0f, 0f);
		UGUIClickListener.Init(go, ClickEvent);
		go.SetActive(true);
		return clickBoard;
	}

	public void Self_Destroy(object obj)
	{
		Object.DestroyImmediate(this);
	}

	public virtual void ClickEvent(UGUIClickListener ev)
	{
		// With maxClick at 0 or 1, the first click already unlocks the item.
		if (++currentClickTimes >= maxClickTimes)
		{
			Item_StoryMode.UnlockNewItem();
			Object.DestroyImmediate(clickBoard.gameObject);
			Object.DestroyImmediate(this);
		}
	}
}
