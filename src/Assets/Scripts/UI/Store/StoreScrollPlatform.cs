/*
 * Builds a horizontal ScrollRect strip of avatar wrappers, one per pair plus a trailing locked
 * slot, and maps the scroll's normalized position to a selected index. OnTapStart, SetCurrIndex
 * and StartTuning are public input hooks. SetCurrIndex picks the nearest slot, swaps the active
 * wrapper and raises OnChangeIndex. StartTuning begins a snap that, after a short wait, moves the
 * scroll toward CurrIndex / _maxIndex at _tuningSpeed per second, and OnTapStart cancels a pending
 * snap.
 */
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Avatars;
using Assets.Scripts.UI.Store.MovingPlatform;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Store
{
    public sealed class StoreScrollPlatform : MonoBehaviour
    {
        /// <summary>
        /// Seconds Tuning waits before moving the scroll. The timer is reset only by OnTapStart, so
        /// a later StartTuning without a tap snaps at once.
        /// </summary>
        [SerializeField] private float _timeOutBeforeTuning = 0.5f;
        [Header("Parameters")]
        [SerializeField] private float _offestBetweenObjs;
        [SerializeField] private float _tuningSpeed;
        
        /// <summary>
        /// _topOffsetOfBlocks is each block's anchored y. _offsetCoeffBetweenObjs is the spacing in
        /// block widths, so 1.2 leaves a gap of 0.2 widths.
        /// </summary>
        [SerializeField] private float _topOffsetOfBlocks = -800, _offsetCoeffBetweenObjs = 1.2f;

        [Header("Links")] 
        [SerializeField] private GameObject _avatarsWrapper;
        [SerializeField] private GameObject _secretAvatar;
        [SerializeField] private RectTransform _container;
        [SerializeField] private ScrollRect scrollView;
        
        private List<AvatarWrapper> _objs = new List<AvatarWrapper>();

        private int _objectsAmount, _maxIndex;

        private bool _isPlayerInput = true;

        private bool _needToTuning;

        private float _timer;

        public int CurrIndex { get; private set; }

        public SwitchToOtherIndex OnChangeIndex;
        
        public void Initialize(List<AvatarsPair> objs,int currIndex)
        {
            CurrIndex = currIndex;
            // One extra slot is counted for the locked avatar appended after the pairs, so with 4
            // pairs the indices run from 0 to 4.
            _objectsAmount = objs.Count + 1;
            _maxIndex = _objectsAmount - 1;
            InitializeObjs(objs);
            _objs[CurrIndex].Activate();
        }

        private void InitializeObjs(List<AvatarsPair> objs)
        {
            for (int i = 0; i < objs.Count; i++)
            {
                GameObject tempAvatarWrapper = Instantiate(_avatarsWrapper, _container.transform);
                _objs.Add(tempAvatarWrapper.GetComponent<AvatarWrapper>());
                _objs[i].transform.SetParent(_container.transform, true);
                
                // Sizes come from the prefab's RectTransform, not the instance, so every block is
                // laid out with the prefab's width.
                RectTransform rect = _avatarsWrapper.GetComponent<RectTransform>();
                // Margin that centres the first block in this viewport: half the difference
                // between the viewport's width and a block's width.
                float offestToBeginn = (GetComponent<RectTransform>().rect.width - rect.rect.width) / 2;
                // Example: with a 1000 viewport, 400 blocks and coefficient 1.2, the margin is
                // 300, block 0 sits at 200 + 300 = 500 and block 1 at 680 + 300 = 980.
                float posX = (rect.rect.width * (i * _offsetCoeffBetweenObjs + 0.5f)) + offestToBeginn;
                // The container grows on every pass so it ends half a block plus the margin past
                // the newest block, which lets the last block reach the centre too.
                _container.sizeDelta = new Vector2(posX + rect.rect.width / 2 + offestToBeginn,_container.sizeDelta.y);
                
                RectTransform tempRect = tempAvatarWrapper.GetComponent<RectTransform>();
                tempRect.anchoredPosition = new Vector2(posX, _topOffsetOfBlocks);
                tempRect.transform.localScale = Vector3.one;
                
                _objs[i].Initilize(objs[i]);
            }
            
            InitializeSecretAvatar(objs.Count);
        }

        private void InitializeSecretAvatar(int objsCount)
        {
            GameObject secretWrappper = Instantiate(_avatarsWrapper, _container.transform);
            // The locked avatar model goes inside an extra wrapper at scale 100; this wrapper is
            // never given a pair through Initilize.
            GameObject tempSecretAvatar = Instantiate(_secretAvatar, secretWrappper.transform);
            _objs.Add(secretWrappper.GetComponent<AvatarWrapper>());
            tempSecretAvatar.transform.SetParent(secretWrappper.transform,true);
            tempSecretAvatar.transform.localScale = new Vector3(100f,100f,100f);
            
            RectTransform rect = _avatarsWrapper.GetComponent<RectTransform>();
            float offestToBeginn = (GetComponent<RectTransform>().rect.width - rect.rect.width) / 2;
            // Placed at slot objsCount, directly after the last pair, using the same layout
            // formula.
            float posX = (rect.rect.width * (objsCount * _offsetCoeffBetweenObjs + 0.5f)) + offestToBeginn;
            _container.sizeDelta = new Vector2(posX + rect.rect.width / 2 + offestToBeginn,_container.sizeDelta.y);
                
            RectTransform tempRect = secretWrappper.GetComponent<RectTransform>();
            tempRect.anchoredPosition = new Vector2(posX, _topOffsetOfBlocks);
            tempRect.transform.localScale = Vector3.one;
        }   

        private void Update()
        {
            if (_needToTuning)
            {
              Tuning();
            }
        }

        public void OnTapStart()
        {
            // Cancels any snap and restarts the wait before tuning.
            _timer = 0;
            _isPlayerInput = true;
            _needToTuning = false;
        }
        
        public void SetCurrIndex()
        {
            // The normalized position (0 to 1) is divided by the per-slot step 1/_maxIndex and
            // rounded. For example, with _maxIndex 4, a position of 0.6 gives 2.4 and selects
            // index 2.
            int index = Mathf.Clamp(Mathf.RoundToInt(scrollView.horizontalNormalizedPosition / (1f / _maxIndex)), 0, _maxIndex);
            if (CurrIndex != index)
            {
                _objs[CurrIndex].Deactivate();
                CurrIndex = index;
                // Listeners run after the old wrapper is deactivated but before the new one is
                // activated.
                OnChangeIndex?.Invoke(index);
                _objs[CurrIndex].Activate();
            }
        }

        public void StartTuning()
        {
            _isPlayerInput = false;
            _needToTuning = true;
        }

        private void Tuning()
        {
            if (_timer >= _timeOutBeforeTuning)
            {
                float currNormalizedPosition = scrollView.horizontalNormalizedPosition;
                // Target normalized position of the current slot; index 2 of 4 gives 0.5.
                float dest = (float)CurrIndex / _maxIndex;
                float delta = dest - currNormalizedPosition;
                 
                // Moves one step at _tuningSpeed per second while the gap is at least one step,
                // then lands exactly on the target and stops tuning, so it never overshoots.
                if (Mathf.Abs(delta) >= Time.deltaTime * _tuningSpeed)
                {
                    var sign = delta < 0 ? -1 : 1;
                    scrollView.horizontalNormalizedPosition += Time.deltaTime * _tuningSpeed * sign;
                }
                else
                {
                    scrollView.horizontalNormalizedPosition = dest;
                    _needToTuning = false;
                }
            }
            else
            {
                _timer += Time.deltaTime; 
            }
        }
        
        public delegate void SwitchToOtherIndex(int index);

    }
}
