using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Snaps a horizontal ScrollRect to whole pages. On drag end it either jumps one page for a
    /// fast swipe or eases to the nearest stored page position.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollViewOption : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler, IBeginDragHandler
    {
        [Tooltip("Transition speed between pages. (optional)")]
        public float transitionSpeed = 7.5f;

        [Tooltip("The gameobject that contains toggles which suggest pagination. (optional)")]
        public GameObject Pagination;

        [Tooltip("Button to go to the next page. (optional)")]
        public GameObject NextButton;

        [Tooltip("Button to go to the previous page. (optional)")]
        public GameObject PrevButton;

        // The number of pages/screens available
        private int _screens = 1;


        // The screen/page that the user is currently on, or has stopped scrolling on.
        [SerializeField]
        [Tooltip("The currently active page")]
        private int _currentScreen;
        public int CurrentPage
        {
            get { return _currentScreen; }
        }

        [Tooltip("The screen / page to start the control on")]
        public int StartingScreen;

        // For using panels instead of effectivly infinitively long scrolling areas. attach the container for your
        // panels here
        private Transform _screensContainer;

        // if scrolling using buttons is enabled then the buttons fast scroll is available using the _fastSwipeThreshhold
        // to determine when a fast scroll is neccessary

        private bool _fastSwipeTimer;
        private int _fastSwipeCounter;
        private int _fastSwipeTarget = 30;

        public bool UseFastSwipe = true;
        public int FastSwipeThreshold = 100;

        // the width of the page on the screen.  By default it is 3 times the size of the control window
        // this determines how far the scroll child container needs to travel to get to the next screen
        [Tooltip("The distance between two pages, by default 3 times the height of the control")]
        public int PageStep;

        private bool fastSwipe;

        private List<Vector3> _positions;

        private ScrollRect _scroll_rect;
        private Vector3 _lerp_target;
        private bool _lerp;

        private bool _startDrag = true;
        private Vector3 _startPosition = new Vector3();

        /// <summary>
        /// OnEnable runs before Start on first enable, so it only sets the page index, the bullets
        /// and position 0; on a later enable it also moves to the starting page. It does not touch
        /// _positions.
        /// </summary>
        void OnEnable()
        {
            // StartingScreen is one-based and comes from bigMapZoneNum: page 2 when it is nonzero,
            // page 1 otherwise. The inspector value is always overwritten here.
            if (Singleton<DataBase>.GetInstance.bigMapZoneNum != 0)
                StartingScreen = 2;
            else
                StartingScreen = 1;

            _currentScreen = StartingScreen - 1;

            _scroll_rect = gameObject.GetComponent<ScrollRect>();

            if (_currentScreen == 0)
                _scroll_rect.horizontalNormalizedPosition = 0.0f;
            else if (_screens > 1)
                _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (float)(_screens - 1);

            ChangeBulletsInfo(_currentScreen);
        }

        // Use this for initialization
        void Start()
        {
            // This repeats the OnEnable choice so the first-time layout below uses the same
            // starting page.
            if (Singleton<DataBase>.GetInstance.bigMapZoneNum != 0)
                StartingScreen = 2;
            else
                StartingScreen = 1;

            _scroll_rect = gameObject.GetComponent<ScrollRect>();

            if (_scroll_rect.horizontalScrollbar || _scroll_rect.verticalScrollbar)
            {
                Debug.LogWarning("Warning, using scrollbors with the Scroll Snap controls is not advised as it causes unpredictable results");
            }

            // The panel that holds the scroll rect panels
            _screensContainer = _scroll_rect.content;

            // The width the page travels to get to the next screen.  There is no way to determine individual page widths
            // or I'd have that as an option
            if (PageStep == 0)
                PageStep = (int)_scroll_rect.GetComponent<RectTransform>().rect.width * 3;

            // This must run before the normalized position is set, because it resizes the content
            // and fills _positions.
            DistributePages();

            // ensure we are not lerping when we start
            _lerp = false;

            // set the current screen, either to the pre-set page in the scene or the first screen if nothing is there.
            _currentScreen = StartingScreen - 1;

            // The zero-based page divided by (pages - 1). For example, page 1 of 3 gives 0.5. This
            // needs at least two pages, or the divisor is zero.
            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (float)(_screens - 1);

            ChangeBulletsInfo(_currentScreen);

            if (NextButton)
            {
                NextButton.GetComponent<Button>().onClick.AddListener(() => { NextScreen(); });
            }

            if (PrevButton)
            {
                PrevButton.GetComponent<Button>().onClick.AddListener(() => { PreviousScreen(); });
            }
        }

        // Update is called once per frame
        void Update()
        {
            // if we are moving from one page to another
            if (_lerp)
            {
                // move the current container to a position where the target page is in the centre of the control
                // window (the target we lerp to is a vector3, so contains x,y,z information).
                _screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, _lerp_target, transitionSpeed * Time.deltaTime);
                // if we are really close to the position, turn off lerping and set the page we are on.
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 0.005f)
                {
                    _lerp = false;



                }

                // Bullets switch once within 5 units, before easing stops at 0.005. CurrentScreen
                // also rewrites _currentScreen from the nearest page.
                if (Vector3.Distance(_screensContainer.localPosition, _lerp_target) < 5)
                {
                    ChangeBulletsInfo(CurrentScreen());
                }
            }

            // Counts frames, not seconds, since the drag began. OnEndDrag compares the count with
            // _fastSwipeTarget.
            if (_fastSwipeTimer)
            {
                _fastSwipeCounter++;
            }

            // Next shows only on the first page, Prev on any other; either button may be left
            // unassigned. With both assigned the swap runs once per change.
            if (_currentScreen == 0)
            {
                if (!PrevButton || PrevButton.activeSelf)
                {
                    if (NextButton) NextButton.SetActive(true);
                    if (PrevButton) PrevButton.SetActive(false);
                }
            }
            else
            {
                if (!NextButton || NextButton.activeSelf)
                {
                    if (NextButton) NextButton.SetActive(false);
                    if (PrevButton) PrevButton.SetActive(true);
                }

            }
        }


        /// <summary>
        /// Moves one page right and stays within 0.._screens-1. The BigMapBtnClick key it sets
        /// stops the hint bounce in StageModeChangeBtn.
        /// </summary>
        public void NextScreen()
        {
            if (_currentScreen < _screens - 1)
            {
                PlayerPrefs.SetInt("BigMapBtnClick", 1);

                _currentScreen++;
                _lerp = true;
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen];
                ChangeBulletsInfo(_currentScreen);


            }
        }

        public void PreviousScreen()
        {
            if (_currentScreen > 0)
            {
                _currentScreen--;
                _lerp = true;
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen];
                ChangeBulletsInfo(_currentScreen);


            }
        }

        /// <summary>
        /// Out-of-range indexes are ignored. _currentScreen is not set here; Update recomputes it
        /// from the position once within 5 units.
        /// </summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < _screens && screenIndex >= 0)
            {

                _lerp = true;
                PlayerPrefs.SetInt("BigMapBtnClick", 1);
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[screenIndex];
                ChangeBulletsInfo(screenIndex);
            }
        }



        /// <summary>
        /// Swipe variant: targets the neighbour page without changing _currentScreen and without
        /// the click sound. Update corrects the index as the container nears the target.
        /// </summary>
        void NextScreenCommand()
        {
            if (_currentScreen < _screens - 1)
            {
                _lerp = true;
                PlayerPrefs.SetInt("BigMapBtnClick", 1);
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen + 1];
                ChangeBulletsInfo(_currentScreen + 1);

            }
        }

        void PrevScreenCommand()
        {
            if (_currentScreen > 0)
            {
                _lerp = true;
                PlayerPrefs.SetInt("BigMapBtnClick", 1);
                Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_PageMove);
                _lerp_target = _positions[_currentScreen - 1];
                ChangeBulletsInfo(_currentScreen - 1);

            }
        }

        // needed because of the anchors we must use to position the container correctly whilst keeping the pages
        // the correct size, we cannot use simple positioning - so I had to make my own.

        Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
        {
            // With an empty position list this returns Vector3.zero.
            Vector3 closest = Vector3.zero;
            float distance = Mathf.Infinity;

            foreach (Vector3 position in _positions)
            {
                if (Vector3.Distance(start, position) < distance)
                {
                    distance = Vector3.Distance(start, position);
                    closest = position;
                }
            }

            return closest;
        }

        /// <summary>
        /// Also overwrites _currentScreen with the page nearest the container.
        /// </summary>
        public int CurrentScreen()
        {
            Vector3 find = FindClosestFrom(_screensContainer.localPosition, _positions);
            return _currentScreen = GetPageforPosition(find);

        }

        private void ChangeBulletsInfo(int currentScreen)
        {
            if (Pagination)
            {
                for (int i = 0; i < Pagination.transform.childCount; i++)
                {

                    // Toggle i is on only for page i. Toggles beyond the page count stay off.
                    Pagination.transform.GetChild(i).GetComponent<Toggle>().isOn = (currentScreen == i) ? true : false;

                }
            }
        }

        // Sets up the scroll snap panel, needed for the anchoring to work properly, according to the width of the control window
        void DistributePages()
        {
            int offset = 0;
            int width = 0;
            Vector2 newSize = gameObject.transform.GetComponent<RectTransform>().sizeDelta;
            int dis = 0;
            for (int i = 0; i < _screensContainer.transform.childCount; i++)
            {
                var rt = _screensContainer.transform.GetChild(i).gameObject.GetComponent<RectTransform>();
                dis = offset + (i * PageStep);
                rt.sizeDelta = new Vector2(newSize.x, newSize.y);
                rt.anchoredPosition = new Vector2(dis, 0f);
            }

            width = dis + (offset * -1);

            _screensContainer.GetComponent<RectTransform>().offsetMax = new Vector2(width, 0);

            _screens = _screensContainer.childCount;



            _positions = new List<Vector3>();

            if (_screens > 0)
            {
                // i is a float so i / (_screens - 1) is not integer division. For 3 pages the
                // positions are 0, 0.5 and 1. This leaves the scroll at the last page, so callers
                // reposition it afterwards.
                for (float i = 0; i < _screens; i++)
                {
                    _scroll_rect.horizontalNormalizedPosition = i / (_screens - 1);
                    _positions.Add(_screensContainer.localPosition);
                }
            }

        }

        int GetPageforPosition(Vector3 pos)
        {
            for (int i = 0; i < _positions.Count; i++)
            {
                // Exact equality holds because callers pass a value taken from _positions. Any
                // other position maps to page 0.
                if (_positions[i] == pos)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Editor-only clamp of StartingScreen into 1..child count.
        /// </summary>
        void OnValidate()
        {
            int screens = gameObject.GetComponent<ScrollRect>().content.childCount;

            if (StartingScreen > screens)
            {
                StartingScreen = screens;
            }

            if (StartingScreen < 1)
            {
                StartingScreen = 1;
            }
        }

        // used to add a child object (use this method to add new pages/panels) to the scrollsnap control
        public void AddChild(GameObject GO)
        {
            // Resets to page 0 before relayout, then restores the current page under the new
            // count.
            _scroll_rect.horizontalNormalizedPosition = 0.0f;
            GO.transform.SetParent(_screensContainer);
            DistributePages();
            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (float)(_screens - 1);
        }

        // Remove a child
        public void RemoveChild(int index, out GameObject ChildRemoved)
        {
            ChildRemoved = null;


            if (index < 0 || index > _screensContainer.childCount)
            {
                return;
            }

            _scroll_rect.horizontalNormalizedPosition = 0.0f;

            Transform t = _screensContainer.transform;

            int i = 0;
            foreach (Transform transform in t)
            {
                if (i == index)
                {
                    transform.SetParent(null);
                    ChildRemoved = transform.gameObject;
                    break;
                }
                i++;
            }
            DistributePages();

            // Keeps the current page within the reduced page count.
            if (_currentScreen > _screens - 1)
            {
                _currentScreen = _screens - 1;
            }

            _scroll_rect.horizontalNormalizedPosition = (float)_currentScreen / (float)(_screens - 1);
        }

        // Used for swipe type view controls, detects swiping left or right and also detects whether the swipe is slow and deliberate enough to
        // count as switching to a near page, or the swipe is so fast that it goes to the next page no matter what.

        // also checks approximately where the control stopped so no 'snap' back to the current screen it does not move to is performed.
        public void OnBeginDrag(PointerEventData eventData)
        {

            // The start position is the reference for swipe distance and direction at drag end.
            _startPosition = _screensContainer.localPosition;

            _fastSwipeCounter = 0;
            _fastSwipeTimer = true;
            _currentScreen = CurrentScreen();
        }

        /// <summary>
        /// A fast swipe means at most 30 frames and more than FastSwipeThreshold units
        /// horizontally. For example, 150 units in 20 frames jumps one page; anything else eases to
        /// the nearest page.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            _startDrag = true;

            if (_scroll_rect.horizontal)
            {
                if (UseFastSwipe)
                {
                    fastSwipe = false;
                    _fastSwipeTimer = false;
                    if (_fastSwipeCounter <= _fastSwipeTarget)
                    {
                        if (Math.Abs(_startPosition.x - _screensContainer.localPosition.x) > FastSwipeThreshold)
                        {
                            fastSwipe = true;
                        }
                    }


                    if (fastSwipe)
                    {
                        // Content moving left, so start x is greater than end x, means the next
                        // page.
                        if (_startPosition.x - _screensContainer.localPosition.x > 0)
                        {
                            NextScreenCommand();
                        }
                        else
                        {
                            PrevScreenCommand();
                        }
                    }
                    else
                    {
                        _lerp = true;
                        _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
                        _currentScreen = GetPageforPosition(_lerp_target);
                    }
                }
                else
                {

                    _lerp = true;
                    _lerp_target = FindClosestFrom(_screensContainer.localPosition, _positions);
                    _currentScreen = GetPageforPosition(_lerp_target);
                }
            }
        }

        /// <summary>
        /// Dragging cancels any easing. _startDrag makes the first OnDrag after each end-drag run
        /// the begin-drag setup.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            _lerp = false;

            if (_startDrag)
            {
                OnBeginDrag(eventData);
                _startDrag = false;
            }
        }
    }
}
