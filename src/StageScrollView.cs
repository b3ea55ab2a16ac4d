/*
 * A paged stage-select view: stages are grouped into pages, one page item sits at stageHolder, and
 * swipes or the arrow buttons slide it out to a side waiting point while the next page slides in
 * from the other side. SetItemIndex drives every move, and page items are recycled through a small
 * list. StageItemRange carries a page's first and last stage.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Indicator dot that toggles its activeObj child.
/// </summary>
public class DotItem : MonoBehaviour
{
    public GameObject activeObj;

    public void SetActive(bool flag)
    {
        activeObj.SetActive(flag);
    }
}

public class StageItemInfo
{
    public int index;
    public StageScrollView_Item item;
    /// <summary>
    /// Starts at 99, outside the -1, 0 and 1 targets, so the first move is never skipped.
    /// </summary>
    public int movingIndex = 99;
}

public class StageScrollView : MonoBehaviour
{
    [SerializeField]
    public Button leftButton;
    [SerializeField]
    public Button rightButton;
    [SerializeField]
    public GameObject stageScrollViewItemPrefab;
    [SerializeField]
    public Transform stageHolder;
    [SerializeField]
    public GameObject dotItemPrefab;
    [SerializeField]
    public Transform dotsHolder;
    [SerializeField]
    public RectTransform backgroundRect;
    [SerializeField]
    public RectTransform pointRect;
    [SerializeField]
    public Transform leftWaitingPoint;
    [SerializeField]
    public Transform rightWaitingPoint;

    [SerializeField]
    public float scrollingTime = 0.75f;
    /// <summary>
    /// Page items currently shown or sliding, each tagged with its page index.
    /// </summary>
    public List<StageItemInfo> itemInfoList = new List<StageItemInfo>();
    public List<DotItem> dotList = new List<DotItem>();

    /// <summary>
    /// Starting at -1 makes the first SetItemIndex count as a move to the right for any page 0 or
    /// above.
    /// </summary>
    private int _currentIndex = -1;
    private int _maxIndex = -1;

    private List<StageScrollView_Item> itemPools = new List<StageScrollView_Item>();

    private Vector2 beginTouchPos = Vector2.zero;
    /// <summary>
    /// Swipe threshold in screen pixels, measured from where the touch began.
    /// </summary>
    private float distanceToAbleDrag = 100f;

    private bool isAbleToDrag = true;

    /// <summary>
    /// Reuses the most recently pooled item, else instantiates a new one under stageHolder.
    /// </summary>
    private StageScrollView_Item GetItem()
    {
        StageScrollView_Item item = null;

        if (itemPools.Count > 0)
        {
            item = itemPools.Last();
            item.gameObject.SetActive(true);
            itemPools.RemoveAt(itemPools.Count - 1);
        }

        if (item)
        {
            return item;
        }

        return CreateNewItem();
    }

    private void ReturnToPool(StageScrollView_Item item)
    {
        item.gameObject.SetActive(false);
        itemPools.Add(item);
    }

    private StageScrollView_Item CreateNewItem()
    {
        GameObject itemObject = GameObject.Instantiate(stageScrollViewItemPrefab, stageHolder);
        return itemObject.GetComponent<StageScrollView_Item>();
    }

    private int GetMaxStage()
    {
        return StageManager.Instance.GetMaxStage();
    }

    private int GetHighestStage()
    {
        return StageManager.Instance.GetHighestStage();
    }

    private bool _isAbleToTouch = true;

    public void Init()
    {
        // Last page index with 12 stages per page: 24 stages give 1 (pages 0 and 1), and 25 give
        // 2.
        _maxIndex = (GetMaxStage() / 12) - (GetMaxStage() % 12 == 0 ? 1 : 0);
        CalculateLeftAndRightPoint();
        ReupdateScrollViewHeight();
        SetUp(GetHighestStage(), GetHighestStage());
    }
    
    private void CalculateLeftAndRightPoint()
    {
        // Width is set to 2.6 times the background width; height is 1.
        pointRect.sizeDelta = new Vector2(backgroundRect.rect.width * 2.6f, 1f);
    }
    
    private void Update()
    {
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            Debug.Log("On broadcast user have just touched");
            beginTouchPos = Input.GetTouch(0).position;
        }

        // One page turn per touch: after a move beyond the threshold, dragging is blocked until
        // the touch ends. A drag with positive x goes to the previous page.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 positionChanged = (Input.GetTouch(0).position - beginTouchPos);

            // caculate length but use >=0 always
            float length = Mathf.Sqrt(positionChanged.x * positionChanged.x + positionChanged.y * positionChanged.y);
            
            if(length > distanceToAbleDrag && isAbleToDrag)
            {
                if (positionChanged.x > 0)
                {
                    UserDrag(true);
                }
                else
                {
                    UserDrag(false);
                }

                isAbleToDrag = false;
            }
        }

        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            isAbleToDrag = true;
        }
    }

    public void OnTouchRightButton()
    {
        UserDrag(false);
    }

    public void OnTouchLeftButton()
    {
        UserDrag(true);
    }

    private void UpdateLeftRightStatusButton()
    {
    }

    private void UserDrag(bool isToRight)
    {
        // Clamped to 0.._maxIndex; at page 0 a rightward drag asks for page 0 again, which
        // moveItem skips because that item already targets 0.
        SetItemIndex(Mathf.Clamp(isToRight ? (_currentIndex - 1) : (_currentIndex + 1), 0, _maxIndex));
    }

    private StageItemRange GetRangeOfStage(int stage, int numberOfStagesPerItem)
    {
        // Rounded-up division gives the zero-based page: at 12 per page, stage 12 is page 0 and
        // stage 13 is page 1.
        int indexItem = (stage / numberOfStagesPerItem) + ((stage % numberOfStagesPerItem) > 0 ? 1 : 0) - 1;
        return GetRangeOfIndex(indexItem, numberOfStagesPerItem);
    }

    private StageItemRange GetRangeOfIndex(int index, int numberOfStagesPerItem)
    {
        // Page 0 holds stages 1 to 12; the end is clamped to the last stage.
        int startIdx = (index * numberOfStagesPerItem) + 1;
        // With a last stage of 20, page 1 gives 13 to 20.
        int endIdx = Mathf.Clamp(startIdx + numberOfStagesPerItem - 1, 0, GetMaxStage());
        return new StageItemRange(startIdx, endIdx);
    }

    private void AddItem(StageScrollView_Item mItem, int mIndex)
    {
        itemInfoList.Add(new StageItemInfo() { item = mItem, index = mIndex });
    }

    private void RemoveItem(StageItemInfo itemInfo)
    {
        // The Contains check keeps an item from being pooled twice.
        if (itemInfoList.Contains(itemInfo))
        {
            ReturnToPool(itemInfo.item);
            itemInfoList.Remove(itemInfo);
        }
    }

    public void SetUp(int pointStage, int maxUnlockedStage)
    {
        var numberOfStagesPerItem = stageScrollViewItemPrefab.GetComponent<StageScrollView_Item>().GetNumberOfLevel();
        // Same rounded-up page lookup, with the per-page count read from the prefab; pointStage 1
        // gives page 0.
        int indexItem = pointStage / numberOfStagesPerItem + ((pointStage % numberOfStagesPerItem > 0) ? 1 : 0) - 1;
        SetItemIndex(indexItem);
    }
    
    private void ReupdateScrollViewHeight()
    {
        RectTransform rect = GetComponent<RectTransform>();
    }
    
    private DotItem CreateDotItem()
    {
        GameObject g = GameObject.Instantiate(dotItemPrefab, dotsHolder);
        return g.GetComponent<DotItem>();
    }

    // moving item throught index
    public void SetItemIndex(int index)
    {
        // Only the upper bound is enforced here; UserDrag clamps both ends.
        if(index > _maxIndex)
        {
            SetItemIndex(_maxIndex);
            return;
        }

        // A higher index means the new page enters from the right waiting point.
        bool toRight = (index - _currentIndex) > 0 ? true : false;

        _currentIndex = index;

        System.Action<int, StageItemInfo> moveItem = (int posIndex, StageItemInfo beMovedItem) =>
        {
            if (posIndex == beMovedItem.movingIndex)
            {
                return;
            }

            // Killing the running move also drops its OnComplete, so an item turned back toward
            // the center is not pooled.
            beMovedItem.item.transform.DOKill();

            var toPos = stageHolder.position;

            if(posIndex == -1)
            {
                toPos = leftWaitingPoint.position;
            }
            if (posIndex == 1)
            {
                toPos = rightWaitingPoint.position;
            }

            beMovedItem.movingIndex = posIndex;
            // Items sent to a side are returned to the pool once their move finishes.
            beMovedItem.item.transform.DOMove(toPos, scrollingTime).OnComplete(() =>
            {
                if(posIndex != 0)
                {
                    RemoveItem(beMovedItem);
                }
            });
        };

        bool isExistItem = false;

        foreach (StageItemInfo item in itemInfoList)
        {
            if(item.index > _currentIndex)
            {
                moveItem(1, item);
            }
            else if(item.index == _currentIndex)
            {
                isExistItem = true;
                moveItem(0, item);
            }
            else
            {
                moveItem(-1, item);
            }
        }
        // No item holds this page yet, so one is taken from the pool, filled with the page's stage
        // range and slid in from the side matching the move direction.
        if (!isExistItem)
        {
            var item = GetItem();
            item.gameObject.SetActive(true);
            item.SetUp(GetRangeOfIndex(_currentIndex, item.GetNumberOfLevel()));
            item.transform.position = toRight ? rightWaitingPoint.position : leftWaitingPoint.position;
            item.transform.DOMove(stageHolder.position, scrollingTime);
            AddItem(item, _currentIndex);
        }
    }
}

/// <summary>
/// Inclusive first and last stage numbers of one page.
/// </summary>
public class StageItemRange
{
    public int startIdx;
    public int endIdx;
    public StageItemRange(int startIdx, int endIdx)
    {
        this.startIdx = startIdx;
        this.endIdx = endIdx;
    }
}
