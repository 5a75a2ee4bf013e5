/*
 * Draws the falling prompts of a dance sequence. Init fills a pool of button objects, cloned from
 * the first one, up to ten. It also makes one ActionObject per DanceAction from its input name and
 * timeline time, stores the timing settings and sizes the back bar. The caller passes the current
 * time to UpdateState each frame. Each ActionObject takes a pooled button once its time is within
 * visibleTime ahead, slides it toward the hit line and releases it after the window closes.
 * HitAction passes judged results to the button, the splash and the back animators.
 */
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Managers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
    public class DanceViewController : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _buttonPool;

        [SerializeField]
        private Animator _back;

        [SerializeField]
        private Animator _splash;

        public Text points;

        List<ActionObject> actionObjects;

        public float visibleTime;

        public float normalGap;

        public float perfectGap;

        public float hudSpeed;

        public void Init(IEnumerable<DanceAction> actions, float normalGap, float perfectGap, float hudSpeed, float visibleTime)
        {
            // The pool is only grown up to this size; an existing pool of ten or more is left as
            // it is.
            int count = 10;

            // Element 0 is the template for ExpandPool, but it is also handed out like any other
            // button once it is inactive.
            _buttonPool[0].SetActive(false);
            for (int i = 1; _buttonPool.Count < count; i++)
            {
                ExpandPool();
            }

            actionObjects = new List<ActionObject>();

            foreach (var action in actions)
            {
                actionObjects.Add(new ActionObject(this, action.InputOrder, action.Timeline));
            }

            this.normalGap = normalGap;
            this.perfectGap = perfectGap;
            this.hudSpeed = hudSpeed;
            this.visibleTime = visibleTime;

            var rt = _back.GetComponent<RectTransform>();
            // Height = first child's height - 16 + (normalGap - perfectGap) * hudSpeed * 2; with a
            // child height of 100, gaps 0.3 and 0.1 and hudSpeed 500, this gives 100 - 16 + 200 =
            // 284, the span buttons cover on both sides inside the normal window.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, _buttonPool[0].transform.GetChild(0).GetComponent<RectTransform>().rect.height - 16f + (normalGap - perfectGap) * hudSpeed * 2);
        }

        public void Deactivate()
        {
            this.gameObject.SetActive(false);

            // The action list is emptied and every pooled button is hidden, so a new Init starts
            // with no visible prompts.
            if (actionObjects != null) actionObjects.Clear();

            foreach (var button in _buttonPool)
            {
                button.SetActive(false);
            }
        }

        public void UpdateState(float time)
        {
            foreach (var actionObject in actionObjects)
            {
                actionObject.UpdateState(time);
            }
        }

        public void HitAction(int result, int leftCount)
        {
            if (leftCount >= 0)
            {
                // The action is picked by counting back from the end; with 5 actions, leftCount 5
                // selects index 0 and leftCount 1 selects index 4.
                actionObjects[actionObjects.Count - leftCount].Hit(result);

                _splash.SetInteger("Result", result);
                _splash.SetTrigger("ResultTrigger");
            }
            
            // The back animator receives every result, including calls with a negative leftCount,
            // which skip the button and the splash.
            _back.SetInteger("Result", result);
            _back.SetTrigger("ResultTrigger");

        }

        public GameObject GetButtonFromPool()
        {
            // Takes the first inactive pooled object; when all are in use, the pool grows by one
            // clone.
            var button = _buttonPool.Where(pooled => !pooled.activeSelf).FirstOrDefault();

            if (null == button)
            {
                button = ExpandPool();
            }

            return button;
        }

        private GameObject ExpandPool()
        {
            var temp = GameObject.Instantiate(_buttonPool[0]);
            // The clone is placed beside the template and then given the template's local scale,
            // so it matches after the reparent.
            temp.transform.parent = _buttonPool[0].transform.parent;
            temp.transform.localScale = _buttonPool[0].transform.localScale;
            temp.SetActive(false);
            _buttonPool.Add(temp);

            return temp;
        }

        private class ActionObject
        {
            private DanceViewController controller;

            private string actionName;
            /// <summary>
            /// Timeline time at which this action is due.
            /// </summary>
            private float time;

            private GameObject button;

            public ActionObject(DanceViewController controller, string actionName, float time)
            {
                this.controller = controller;
                this.actionName = actionName;
                this.time = time;
            }

            public void UpdateState(float time)
            {
                // Nothing is shown until the current time reaches visibleTime before the due time.
                if (this.time - controller.visibleTime <= time)
                {
                    // After due time + normalGap + perfectGap the button is deactivated, which
                    // returns it to the pool.
                    if (this.time + controller.normalGap + controller.perfectGap <= time)
                    {
                        if (null != button)
                        {
                            button.SetActive(false);
                            button = null;
                        }

                        return;
                    }


                    if (null == button)
                    {
                        button = controller.GetButtonFromPool();
                        button.SetActive(true);


                        // A "ContextAttack" on a gamepad is shown with the "Jump" prompt.
                        if (actionName == "ContextAttack" && InputManager.Instance.IsInputFromGamepad)
                        {
                            button.GetComponent<ContextActionContainer>().SetAction("Jump");
                        }
                        else
                        {
                            button.GetComponent<ContextActionContainer>().SetAction(actionName);
                        }

                        
                    }

                    float deltaTime = this.time - time;

                    // The offset shrinks toward zero by perfectGap and never crosses it, so the
                    // button rests on the line during the perfect window; with perfectGap 0.1 and
                    // hudSpeed 500, 0.5 s early gives 200 units up, 0.05 s early gives 0, and 0.2
                    // s late gives -50.
                    deltaTime = Mathf.Sign(deltaTime) * Mathf.Max(0f, Mathf.Abs(deltaTime) - controller.perfectGap);

                    button.GetComponent<RectTransform>().localPosition = Vector3.up * deltaTime * controller.hudSpeed;

                    // Past due time + normalGap with no judgement yet, result 2 is played once;
                    // clearing actionName stops it from repeating and makes later Hit calls do
                    // nothing.
                    if (this.time + controller.normalGap <= time && !string.IsNullOrEmpty(actionName))
                    {
                        actionName = null;
                        Animator animator = button.GetComponent<Animator>();
                        animator.SetInteger("Result", 2);
                        animator.SetTrigger("ResultTrigger");
                    }
                    else if (this.time - controller.normalGap <= time)
                    {
                        Animator animator = button.GetComponent<Animator>();
                        animator.SetTrigger("InGap");
                    }
                }
            }

            /// <summary>
            /// Only the first judgement counts; if the button is not shown yet, the action is still
            /// marked as judged.
            /// </summary>
            public void Hit(int result)
            {
                if (!string.IsNullOrEmpty(actionName))
                {
                    actionName = null;
                    if (null != button)
                    {
                        Animator animator = button.GetComponent<Animator>();
                        animator.SetInteger("Result", result);
                        animator.SetTrigger("ResultTrigger");
                    }
                }
                
            }
        }
    }
}
