/*
 * Drives the chapter-select menu. When ChapterButtonPrefab is assigned, Show builds a legacy
 * button layout through SetupOld; otherwise Init builds one ChapterItem per level with a column of
 * CheckpointItems, and SelectChapter then highlights a chapter. Selection state lives in
 * _currentChapter and the per-level _currentCheckPoint array, so Init must allocate that array
 * before SelectChapter, OnMove or OnScroll read it. The LevelScroll selection drives
 * OnLevelSelect, which rewires the checkpoint scroll and the Play and Buy buttons for the chosen
 * level. Choices leave the menu as SelectLevelEvent, SelectChapterEvent, PlayMovieEvent and
 * BuyEvent, and most input handlers ignore input while _hiding is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Unity;
using com.lordazo.DRAROLOR.RMS;
using UnityEngine.EventSystems;


namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Chapter Select menu controller
	/// </summary>
	public class ChapterViewController : BaseViewController, IMoveHandler, IScrollHandler
	{
		/// <summary>
		/// Buttons for the legacy layout only. SetupOld creates them lazily and reuses them without
		/// ever shrinking the list, so buttons beyond the current level's chapter count are hidden
		/// rather than removed.
		/// </summary>
		private List<ChapterButton> chapterButtons;

		public event EventHandler<IntEventArg> SelectChapterEvent;
		public event EventHandler<IntEventArg> SelectLevelEvent;
		public event EventHandler<StrEventArg> PlayMovieEvent;

		public event EventHandler<EventArgs> BuyEvent;


		public ChapterButton ChapterButtonPrefab;
		public List<ChapterItem> ChapterItems;
		public RectTransform Selector;
		public Button PrevChapterButton;
		public Button NextChapterButton;
		public Button PrevCheckpointButton;
		public Button NextCheckpointButton;
		public ScrollRectPlus LevelScroll;
		public Switcher DifficultySwitcher;

		public AnimationCurve Lerp;

		public Material LockMaterial;
        public GameObject LockPrefab;

		public Button PlayButton;
		public Button BuyButton;

		/// <summary>
		/// Cleared together with StopAllCoroutines on each Show of the newer layout.
		/// </summary>
		private Dictionary<RectTransform, KeyValuePair<float, IEnumerator>> _movingTransforms = new Dictionary<RectTransform, KeyValuePair<float, IEnumerator>>();
		/// <summary>
		/// Index of the first level visible in the strip. SelectChapter keeps it at 1 or more and
		/// shifts it so the current chapter stays in view.
		/// </summary>
		private int _chapterOffset;
		/// <summary>
		/// Stays -1 until the first SelectChapter, which clamps it up to 1. Index 0 is never
		/// selected because ChapterItems[0] is the hidden template.
		/// </summary>
		private int _currentChapter = -1;
		/// <summary>
		/// Selected checkpoint for each level, indexed by level. The first Init allocates it, so
		/// SelectChapter, OnMove and OnScroll depend on Init having run.
		/// </summary>
		private int[] _currentCheckPoint;
		private int[] _currentCheckPointOffset;

		/// <summary>
		/// Set after the first Init builds the items; later Init calls only refresh the lock
		/// visuals.
		/// </summary>
		private bool _inited;
		/// <summary>
		/// True from Hide until the hide completes; the input handlers return early while it is
		/// set.
		/// </summary>
		private bool _hiding;

		public void Show(int levelIndex)
		{
			base.Show ();
			// An assigned ChapterButtonPrefab selects the legacy layout, which SetupOld builds,
			// and everything below is skipped.
			if (null != ChapterButtonPrefab)
			{
				SetupOld (levelIndex);
				return;
			}

			Init ();

			// Stops coroutines started on this controller by a previous show. The staggered _Show
			// coroutines below run on each ChapterItem instead, so this call does not stop them.
			StopAllCoroutines ();
			_movingTransforms.Clear ();

			StartMove (Selector, 580, 0);

			// The flag is raised around the initial SelectChapter (which calls OnSelect) and the
			// difficulty setup, then lowered afterwards.
			_dontPlaySelectSound = true;
			// On the first show _currentChapter is -1, which SelectChapter clamps to 1.
			SelectChapter (_currentChapter, true);
			DifficultySwitcher.value = ShaqFuGame.Instance.Profile.Difficulty;
			DifficultySwitcher.values = new []
				{ 
				Localization.GetValue ("LVL_DIF_E"),
				Localization.GetValue ("LVL_DIF_M"),
				Localization.GetValue ("LVL_DIF_H")
				};
			_dontPlaySelectSound = false;

			// Starts at 1 because item 0 is the template. Item i fires OnClick(3) after (i - 1) *
			// 0.1 s, so item 3 fires after 0.2 s.
			for (var i = 1; i < ChapterItems.Count; i++) {
				var chapterItem = ChapterItems [i];
				
				var anim = chapterItem.GetComponent<Animator> ();

				chapterItem.StartCoroutine (_Show (anim, (i - 1) * 0.1f));
			}

			OnClick (0);
		}

		public override void Back()
		{
			// Ignored while hiding, so a repeated back press does not run the click and back a
			// second time.
			if (_hiding)
			{
				return;
			}
			OnClick (2);
			base.Back ();
		}

		public void Hide(System.Action complete)
		{
			_hiding = true;
			StopAllCoroutines ();
			// Only the newer layout, when active, hides through the _Hide coroutine one frame
			// later. Otherwise _hiding is cleared and the hide and callback happen immediately.
			if (gameObject.activeInHierarchy && (null == ChapterButtonPrefab))
			{
				StartCoroutine (_Hide (complete));
			}
			else
			{
				_hiding = false;

				base.Hide ();

				complete ();
			}
		}

		/// <summary>
		/// With value true, Init runs again; after the first build this only updates lock visuals
		/// and reapplies the current level selection. The Buy button animation, which OnBuy
		/// disables, is re-enabled either way.
		/// </summary>
		public void Refresh(bool value)
		{
			if (value)
			{
				Init ();

				OnLevelSelect (LevelScroll.selectedIndex);
			}

			BuyButton.GetComponent<Animation> ().enabled = true;
		}

		/// <summary>
		/// Waits one frame, hides, clears _hiding and then reports completion.
		/// </summary>
		protected override IEnumerator _Hide(System.Action complete)
		{
			yield return null;

			base.Hide ();

			_hiding = false;

			complete ();
		}

		private IEnumerator _Show(Animator anim, float time)
		{
			yield return new WaitForSeconds (time);

			OnClick (3);
		}

		public override void Awake ()
		{
			base.Awake ();

			if (null != ChapterButtonPrefab)
			{
				return;
			}
		}

		public override void OnEnable()
		{
			base.OnEnable ();

			// The listener is added on enable and removed on disable, so it is registered at most
			// once.
			LevelScroll.onSelectedChanged.AddListener (OnLevelSelect);
		}

		public override void OnDisable()
		{
			base.OnDisable ();

			LevelScroll.onSelectedChanged.RemoveListener (OnLevelSelect);
		}

		/// <summary>
		/// Scroll index n maps to level n + 1 and to ChapterItems[n + 1], because level 0's item is
		/// the hidden template. Only that item keeps the checkpoint prev/next buttons and a
		/// selection listener; every other item is stripped of both.
		/// </summary>
		private void OnLevelSelect(int index)
		{
			for (var i = 0; i < ChapterItems.Count; i++) {
				var chapterItem = ChapterItems [i];

				if (i == index + 1) {
					chapterItem.ChapterScroll.nextButton = NextCheckpointButton;
					chapterItem.ChapterScroll.prevButton = PrevCheckpointButton;
					chapterItem.ChapterScroll.onSelectedChanged.RemoveAllListeners ();
					// The listener enables Play only when the chapter at the scrolled position of
					// notDebugchapters is unlocked in the profile. It is invoked at once so Play
					// matches the current position.
					chapterItem.ChapterScroll.onSelectedChanged.AddListener (
						(int value) => {
							var level = index + 1;
							var levelData = ShaqFuGame.Instance.LevelDatas [level];
							var chapter = levelData.notDebugchapters[value];

							PlayButton.interactable = ShaqFuGame.Instance.Profile.IsChapterUnlocked (level, chapter.Index);
						}
					);
					chapterItem.ChapterScroll.onSelectedChanged.Invoke (chapterItem.ChapterScroll.selectedIndex);
				} else {
					chapterItem.ChapterScroll.nextButton = null;
					chapterItem.ChapterScroll.prevButton = null;
					chapterItem.ChapterScroll.onSelectedChanged.RemoveAllListeners ();
				}
			}

			// From scroll index 1 on (level 2 and up), purchase (2, 0) is required. With index 1
			// and that purchase missing, Play is hidden and Buy is shown; index 0 always shows
			// Play.
			var isChapterPurchasedonly = index >= 1 && !ShaqFuGame.Instance.Profile.IsPurchased (2, 0);

			PlayButton.gameObject.SetActive (!isChapterPurchasedonly);
			BuyButton.gameObject.SetActive (isChapterPurchasedonly);
		}

		public override void InputUpdate()
		{
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
			{
				Back();
			}

			// Submit plays only in the newer layout.
			if (Input.GetButtonDown ("Submit") && (null == ChapterButtonPrefab))
			{
				OnPlay ();
			}

			// && binds tighter than ||, so this fires on LB alone or on Tab held with either
			// Shift. Difficulty is clamped at 0.
			if((Input.GetButtonDown("LB Button") || Input.GetKeyDown(KeyCode.Tab) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))) )
			{
				DifficultySwitcher.value = Mathf.Max (DifficultySwitcher.value - 1, 0);
			}
			// RB, or Tab without Shift, raises difficulty, clamped to the last index of values;
			// with the three values set in Show, that limit is 2.
			if(Input.GetButtonDown("RB Button") || Input.GetKeyDown(KeyCode.Tab) && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift))
			{
				DifficultySwitcher.value = Mathf.Min (DifficultySwitcher.value + 1, DifficultySwitcher.values.Length - 1);
			}
		}

		/// <summary>
		/// Builds the legacy layout for levelIndex: one button per chapter of that level, plus one
		/// toggle per level whose caption shows the level's name and points.
		/// </summary>
		private void SetupOld(int levelIndex)
		{
			var levelDatas = ShaqFuGame.Instance.LevelDatas;

			var levelData = levelDatas [levelIndex];

			var chapterContainer = transform.Find ("ChapterContainer");
			if (null == chapterButtons)
			{
				chapterButtons = new List<ChapterButton> ();
			}
			while (chapterButtons.Count < levelData.chapters.Count)
			{
				// index is copied on each pass so every click listener reports its own button
				// position.
				var index = chapterButtons.Count;
				var chapterButton = Instantiate (ChapterButtonPrefab);
				chapterButton.transform.SetParent (chapterContainer);
				chapterButton.transform.localScale = Vector3.one;
				chapterButton.button.onClick.RemoveAllListeners ();
				chapterButton.button.onClick.AddListener (() => {OnSelectChapterClick (index);});

				chapterButtons.Add (chapterButton);
			}

			for (var i = 0; i < chapterButtons.Count; i++)
			{
				// Buttons beyond this level's chapter count stay in the list but are hidden.
				if (i < levelData.chapters.Count)
				{
					chapterButtons[i].Setup(ResourceManager.LoadUnityResource ("GUI/Textures/Levels/" + levelData.chapters[i].Picture, typeof(Texture)) as Texture, levelData.chapters[i].Name, i, true);
				}
				else
				{
					chapterButtons [i].Hide ();
				}
			}

			var levelContainer = transform.Find ("LevelContainer");
			for (var i = 0; i < levelDatas.Count; i++)
			{
				// Missing level toggles are cloned from the container's first child, so that child
				// must exist.
				var levelItem = (i < levelContainer.childCount ? levelContainer.GetChild (i) : null);
				if (null == levelItem)
				{
					levelItem = Instantiate (levelContainer.GetChild (0));
					levelItem.SetParent (levelContainer);
					levelItem.localScale = Vector3.one;
				}

				var toggle = levelItem.GetComponent<Toggle> ();

				var index = i;
				
				// Only the toggle for levelIndex starts on. The new listener reacts only when a
				// toggle turns on, and then raises SelectLevelEvent for that level.
				toggle.isOn = (i == levelIndex);
				toggle.onValueChanged.RemoveAllListeners();
				toggle.onValueChanged.AddListener (
					(value) => {
						
						if (value)
						{
							OnSelectLevelClick(index);
						}
					}
				);

				levelContainer.GetChild (i).Find("Caption").GetComponent<Text> ().text = string.Format("{0}({1})", levelDatas[i].name, ShaqFuGame.Instance.Profile.GetPoints(i));
			}
		}

		private void Init()
		{
			var levelDatas = ShaqFuGame.Instance.LevelDatas;

			// After the first build, only the lock visuals are refreshed: the lock material
			// applies when a chapter is not unlocked, and the lock prefab when it is not
			// purchased.
			if (_inited)
			{
				for (var i = 0; i < levelDatas.Count; i++) {
					var levelData = levelDatas [i];
					var chapterItem = ChapterItems [i];

					var chapters = levelData.notDebugchapters;

					var checkpoint = _currentCheckPoint [i];

					for (var j = 0; j < chapters.Count; j++) {
						var chapter = chapters [j];
						var checkpointItem = chapterItem.CheckpointItems [j];

						checkpointItem.SetLocked (ShaqFuGame.Instance.Profile.IsChapterUnlocked (i, chapter.Index) ? null : LockMaterial, 
							ShaqFuGame.Instance.Profile.IsPurchased (i, chapter.Index) ? null : LockPrefab);
					}
				}
			}
			else
			{
				// On the first build, the arrays are sized to the level count, and ChapterItems
				// grows by cloning item 0 until there is one item per level.
				_currentCheckPoint = new int[levelDatas.Count];
				_currentCheckPointOffset = new int[levelDatas.Count];
				for (var i = 0; i < levelDatas.Count; i++) {
					if (ChapterItems.Count < i + 1) {
						var newChapterItem = Instantiate (ChapterItems [0]);

						newChapterItem.transform.SetParent (ChapterItems [0].transform.parent);
						// Each clone takes the template's sibling index, so it is placed at the
						// template's position in the parent.
						newChapterItem.transform.SetSiblingIndex (ChapterItems [0].transform.GetSiblingIndex ());
						newChapterItem.transform.localScale = ChapterItems [0].transform.localScale;

						ChapterItems.Add (newChapterItem);
					}

					var levelData = levelDatas [i];
					var chapterItem = ChapterItems [i];

					chapterItem.Caption.GetComponent<LocalizedText> ().SetKey (levelData.nameUI);
					// The stage key embeds the level index, so level 3 gives "{LVL_STAGE} 3";
					// doubled braces are literal braces in string.Format.
					chapterItem.Stage.GetComponent<LocalizedText> ().SetKey (string.Format ("{{LVL_STAGE}} {0}", i));
						
					var chapters = levelData.notDebugchapters;

					var checkpoint = _currentCheckPoint [i];

					for (var j = 0; j < chapters.Count; j++) {
						if (chapterItem.CheckpointItems.Count < j + 1) {
							var newCheckpointItem = Instantiate (chapterItem.CheckpointItems [0]);
							newCheckpointItem.transform.SetParent (chapterItem.CheckpointItems [0].transform.parent);
							newCheckpointItem.transform.localScale = chapterItem.CheckpointItems [0].transform.localScale;
							// Cloned checkpoints stack 224 units apart starting at -116, so j = 2
							// sits at y = -564.
							newCheckpointItem.GetComponent<RectTransform> ().anchoredPosition = Vector2.up * (- 116 - 224 * j);

							chapterItem.CheckpointItems.Add (newCheckpointItem);
						}

						var chapter = chapters [j];
						var checkpointItem = chapterItem.CheckpointItems [j];

						checkpointItem.Setup (ResourceManager.LoadUnityResource ("GUI/Textures/Levels/" + chapter.Picture, typeof(Texture)) as Texture, chapter.Name, 
							ShaqFuGame.Instance.Profile.IsChapterUnlocked (i, chapter.Index) ? null : LockMaterial, 
							ShaqFuGame.Instance.Profile.IsPurchased (i, chapter.Index) ? null : LockPrefab);
						
						checkpointItem.Deselect ();
						// Loop indices are copied so each click closure records its own level and
						// checkpoint before calling SelectChapter.
						var _chapterIndex = i;
						var _checkpointIndex = j;
						checkpointItem.OnClick = () => {
							_currentCheckPoint [_chapterIndex] = _checkpointIndex;
							SelectChapter (_chapterIndex);
						};
					}
				}

				// Item 0 only serves as the clone template and is hidden.
				ChapterItems [0].gameObject.SetActive (false);

				_inited = true;
			}

			// Runs on both paths so the Play/Buy buttons and checkpoint wiring match the current
			// scroll selection.
			OnLevelSelect (LevelScroll.selectedIndex);
		}

		/// <summary>
		/// Clamps the chapter to at least 1, moves the visible window, refreshes the star points
		/// and recomputes checkpoint offsets for every item from index 1 on.
		/// </summary>
		private void SelectChapter(int index, bool show = false)
		{
			var levelDatas = ShaqFuGame.Instance.LevelDatas;

			var prevChapter = _currentChapter;

			_currentChapter = Mathf.Max (index, 1);

			// Shifts the window so the current chapter stays inside it. With 8 levels, offset 1
			// and chapter 4, the test 4 >= 1 + 3 gives offset min(4 - 2, 8 - 4) = 2; choosing
			// chapter 2 next gives 2 <= 2, so offset becomes max(1, 1) = 1.
			_chapterOffset = Mathf.Max (_chapterOffset, 1);
			if (_currentChapter <= _chapterOffset) {
				_chapterOffset = Mathf.Max (_currentChapter - 1, 1);
			} else if (_currentChapter >= _chapterOffset + 3) {
				_chapterOffset = Mathf.Min(_currentChapter - 2, levelDatas.Count - 4);
			}
			for (var i = 1; i < ChapterItems.Count; i++) {
				// levelDatas is indexed by ChapterItems position, which relies on Init having made
				// one item per level.
				var levelData = levelDatas [i];
				var chapterItem = ChapterItems [i];

				var chapters = levelData.notDebugchapters;

				chapterItem.Points.text = "★  " + ShaqFuGame.Instance.Profile.GetPoints (i).ToString();

				// Vertical slot of item i relative to the window; i = 4 with offset 2 gives -192 +
				// 384 = 192.
				var y = -192 + 384 * (i - _chapterOffset - 1);

				var anim = chapterItem.GetComponent<Animator> ();

				// Bounded to the range [0, count - 3]. Checkpoint 5 of 6 gives min(4, 3) = 3, and
				// checkpoint 0 gives 0.
				_currentCheckPointOffset [i] = Mathf.Max (Mathf.Min(_currentCheckPoint [i] - 1, chapters.Count - 3), 0);

				if (i == _currentChapter) {
					
					StartMove (Selector, y, 0.3f);
				}
			}

			// Focus returns to this object so it keeps receiving the move and scroll events it
			// handles.
			EventSystem.current.SetSelectedGameObject (gameObject);

			OnSelect ();
		}

		private void StartMove(RectTransform rectTransform, float targetPosition, float time, int axis = 0)
		{
		}

		/// <summary>
		/// Eases one axis of anchoredPosition from its start to targetPosition. t runs from 1 down
		/// to 0 at 1/time per second, and Lerp(target, start, curve(t)) gives the start while the
		/// curve is 1 and the target when it is 0. A time of 0 or less skips the loop, and the
		/// final assignment sets targetPosition exactly.
		/// </summary>
		private IEnumerator Move(RectTransform rectTransform, float targetPosition, float time, int axis = 0)
		{
			var pos = rectTransform.anchoredPosition;
			float currentPosition = pos [axis];
			var t = 1f;
			while (t > 0 && time > 0) {
				
				pos = rectTransform.anchoredPosition;
				pos [axis] = Mathf.Lerp (targetPosition, currentPosition, Lerp.Evaluate (t));
				rectTransform.anchoredPosition = pos;
				t -= Time.deltaTime / time;

				yield return null;
			}

			pos = rectTransform.anchoredPosition;
			pos [axis] = targetPosition;
			rectTransform.anchoredPosition = pos;
		}

		public void OnMove (AxisEventData eventData)
		{
			if (_hiding)
			{
				return;
			}
			
			switch (eventData.moveDir) {
			case MoveDirection.Left:
				// Left and right step through chapters between 1 and LevelDatas.Count - 1. Up and
				// down step the current chapter's checkpoint within its notDebugchapters range,
				// reselecting each time to refresh the view.
				if (_currentChapter > 1) {
					SelectChapter (_currentChapter - 1);
				}
				break;
			case MoveDirection.Right:
				if (_currentChapter < ShaqFuGame.Instance.LevelDatas.Count - 1) {
					SelectChapter (_currentChapter + 1);
				}
				break;
			case MoveDirection.Up:
				if (_currentCheckPoint[_currentChapter] > 0)
				{
					_currentCheckPoint[_currentChapter]--;
					SelectChapter (_currentChapter);
				}
				break;
			case MoveDirection.Down:
				var chapters = ShaqFuGame.Instance.LevelDatas[_currentChapter].notDebugchapters;
				if (_currentCheckPoint[_currentChapter] < chapters.Count - 1)
				{
					_currentCheckPoint[_currentChapter]++;
					SelectChapter (_currentChapter);
				}
				break;
			}
		}

		public virtual void OnScroll(PointerEventData data)
		{
			if (_hiding)
			{
				return;
			}

			// scrollDelta.y is negated, so scrolling the wheel up (positive delta) moves to the
			// previous checkpoint and scrolling down moves to the next, within the chapter's
			// range.
			var y = - data.scrollDelta.y;
			if (y < 0)
			{
				if (_currentCheckPoint[_currentChapter] > 0)
				{
					_currentCheckPoint[_currentChapter]--;
					SelectChapter (_currentChapter);
				}
			}
			else if (y > 0)
			{
				var chapters = ShaqFuGame.Instance.LevelDatas[_currentChapter].notDebugchapters;
				if (_currentCheckPoint[_currentChapter] < chapters.Count - 1)
				{
					_currentCheckPoint[_currentChapter]++;
					SelectChapter (_currentChapter);
				}
			}
		}

		public void OnSelectChapterClick(int index)
		{
			if (_hiding)
			{
				return;
			}

			InvokeSelectChapterEvent (index);
		}

		public void OnSelectLevelClick(int index)
		{
			if (_hiding)
			{
				return;
			}
			
			InvokeSelectLevelEvent (index);
		}

		public void OnPlay
			()
		{
			if (_hiding)
			{
				return;
			}

			// The scroll index is one below the level, matching the mapping in OnLevelSelect.
			var level = LevelScroll.selectedIndex + 1;

			Debug.LogError (level + " " + ChapterItems [level].ChapterScroll.selectedIndex);

			var chapter = ShaqFuGame.Instance.LevelDatas [level].notDebugchapters [ChapterItems [level].ChapterScroll.selectedIndex];

			// A locked chapter only plays the OnClick(2) feedback and raises no event.
			if (!ShaqFuGame.Instance.Profile.IsChapterUnlocked (level, chapter.Index)) {
				OnClick (2);
				return;				
			}

			OnClick (1);

			// SelectLevelEvent is raised before the chapter or movie event. The chapter event
			// carries chapter.Index, not the list position.
			OnSelectLevelClick(level);

			if (chapter.Type == "movie")
			{
				InvokePlayMovie (chapter.Movie);
			}
			else
			{
				OnSelectChapterClick (chapter.Index);
			}
		}

		/// <summary>
		/// Raises BuyEvent even while hiding, then stops the Buy button animation until Refresh
		/// turns it back on.
		/// </summary>
		public void OnBuy()
		{
			var buy = BuyEvent;
			if (null != buy)
			{
				buy (this, new EventArgs());
			}

			BuyButton.GetComponent<Animation> ().enabled = false;
		}

		public void OnSetDifficulty(int value)
		{
			if (_hiding)
			{
				return;
			}

			OnClick (0);
			ShaqFuGame.Instance.Profile.Difficulty = value;
		}

		/// <summary>
		/// The delegate is copied to a local before the null check, so an unsubscribe between the
		/// check and the call cannot cause a null invocation. The other Invoke methods follow the
		/// same pattern.
		/// </summary>
		protected virtual void InvokeSelectChapterEvent(int index)
		{
			var selectChapter = SelectChapterEvent;
			if (null != selectChapter)
			{
				selectChapter (this, new IntEventArg(index));
			}
		}

		protected virtual void InvokeSelectLevelEvent(int index)
		{
			var selectLevel = SelectLevelEvent;
			if (null != selectLevel)
			{
				selectLevel (this, new IntEventArg(index));
			}
		}

		protected virtual void InvokePlayMovie(string movie)
		{
			var playMovie = PlayMovieEvent;
			if (null != playMovie)
			{
				playMovie (this, new StrEventArg(movie));
			}
		}
	}
}
