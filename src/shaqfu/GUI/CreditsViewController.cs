/*
 * Runs a scrolling credits screen. On the first Show, the first entry of "credits.paramobj" is
 * read into a SectionsData. Init then adds a caption, a members text and a spacer prefab under
 * Container for each section. Each InputUpdate moves Container's anchors and pivot from below the
 * view to above it over "creditsTime" seconds, then starts again. Back returns to the menu game
 * mode when FromSession is set, which also selects the session HUD; otherwise it raises the base
 * back event.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Unity;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class CreditsViewController : BaseViewController
    {
        public RectTransform      Container;

        /// <summary>
        /// Set once the credit entries have been instantiated, so later Shows reuse them instead of
        /// adding duplicates.
        /// </summary>
        private bool  _inited;
        private float _timePlaying;
        private float DEFAULT_PLAY_TIME;
        /// <summary>
        /// While true, InputUpdate returns at once, so the scroll freezes and the back keys are
        /// ignored.
        /// </summary>
        private bool _isConstained;

        public bool FromSession { get; set; }

        public override void Show()
        {
            base.Show();

            Init();
            // Called once here so the container is placed at the start of the scroll from the
            // reset timer before the next frame.
            InputUpdate();
        }

        protected override UIHudManager GetPreciseHudManager()
        {
            if (FromSession) return ShaqFuGame.Instance.SessionHud;
            else return base.GetPreciseHudManager();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void InputUpdate()
        {
            if (_isConstained) return;

            Vector2 newAnchorMax = Container.anchorMax;
            Vector2 newAnchorMin = Container.anchorMin;
            Vector2 newPivot = Container.pivot;

            _timePlaying += Time.deltaTime;
            // The timer wraps instead of stopping, so the credits loop; with creditsTime 60, a
            // timer at 59.5 plus a 1-second frame becomes 0.5.
            if (_timePlaying >= DEFAULT_PLAY_TIME) _timePlaying -= DEFAULT_PLAY_TIME;
            float percent = _timePlaying / DEFAULT_PLAY_TIME;

            // At percent 0 the anchors sit at the bottom and the pivot at the top, so the content
            // starts just below the view; at 1 the anchors are at the top and the pivot at the
            // bottom, so it has scrolled fully past.
            newAnchorMax.y = Mathf.Lerp(0, 1f, percent);
            newAnchorMin.y = Mathf.Lerp(0, 1f, percent);
            newPivot.y = Mathf.Lerp(1f, 0f, percent);

            Container.anchorMin = newAnchorMin;
            Container.anchorMax = newAnchorMax;
            Container.pivot = newPivot;

            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
            {
                OnBack();
            }
        }

        public void OnBack()
        {
            // Opened from a session: the game switches to "MenuGameMode" and the flag is cleared,
            // so the next opening from the menu takes the back-event path.
            if (FromSession)
            {
                Game.Instance.ActivateGameMode("MenuGameMode");
                Hide();
                FromSession = false;
            }
            else
            {
                OnClick(2);
                InvokeBackEvent();
            }
        }

        private void Init()
        {
            // The duration and timer are reset on every Show, but the check below builds the
            // content only on the first call.
            DEFAULT_PLAY_TIME = ShaqFuGame.Instance.GetConfigFloat("creditsTime");
            _timePlaying = 0f;
            if (_inited) return;

            var dataSection = LoadCreditsDatas();

            var space = ResourceManager.LoadUnityResource(@"GUI/Prefabs/Credits/Space", typeof(Transform)) as Transform;
            var boldCaption = ResourceManager.LoadUnityResource(@"GUI/Prefabs/Credits/BoldCaption", typeof(Text)) as Text;
            var boldText = ResourceManager.LoadUnityResource(@"GUI/Prefabs/Credits/BoldText", typeof(Text)) as Text;
            var normalCaption = ResourceManager.LoadUnityResource(@"GUI/Prefabs/Credits/NormalCaption", typeof(Text)) as Text;
            var normalText = ResourceManager.LoadUnityResource(@"GUI/Prefabs/Credits/NormalText", typeof(Text)) as Text;

            foreach (var section in dataSection.sections)
            {
                if (!string.IsNullOrEmpty(section.Title))
                {
                    // A section's Bold flag selects the bold or normal prefab, and its Title is
                    // set as a localization key, not as plain text.
                    var rObj = GameObject.Instantiate(section.Bold ? boldCaption : normalCaption);
                    rObj.GetComponent<LocalizedText>().SetKey(section.Title);
                    rObj.transform.SetParent(Container);
                    // Reparenting keeps the world scale by default, so the local scale is set back
                    // to one after SetParent.
                    rObj.transform.localScale = Vector3.one;
                }

                if (section.Members != null && section.Members.Length > 0)
                {
                    var rObj = GameObject.Instantiate(section.Bold ? boldText : normalText);
                    // All members are joined with newlines into one string and passed to a single
                    // LocalizedText as its key.
                    rObj.GetComponent<LocalizedText>().SetKey(string.Join("\n", section.Members));
                    rObj.transform.SetParent(Container);
                    rObj.transform.localScale = Vector3.one;
                }

                // A spacer is added after every section, including one with no title and no
                // members.
                var sp = GameObject.Instantiate(space);
                sp.SetParent(Container);
                sp.localScale = Vector3.one;
            }

            _inited = true;
        }

        /// <summary>
        /// Returns only the first data entry, mapped onto a new SectionsData, or null when there
        /// are none.
        /// </summary>
        private SectionsData LoadCreditsDatas()
        {
            var dataObj = ResourceManager.Instance.LazyLoadResource(new ResourceObject(ResourceTypes.XML, ResourceLocationTypes.Internal, "credits.paramobj"));

            foreach (var sectionData in (dataObj.DeserializedObject as DRAROLOR.CES.Model.ParamObjectsSL).data)
            {
                var section = new SectionsData();
                DRAROLOR.CES.Model.ParamObjectSL.SetObjectParameters(typeof(SectionsData), section, sectionData);
                return section;
            }

            return null;
        }
    }
}
