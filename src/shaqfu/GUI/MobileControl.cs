/*
 * MobileControl holds the on-screen touch controls and HUD labels, pauses through the session HUD,
 * and resets the HUD animator. SetupButton places a control from a parameter map. InLineImage
 * draws RawImages over "<quad … w=… name=…/>" tags in a sibling Text. Whenever the text's vertices
 * change, it parses the tags, rebuilds the text geometry in a shared mesh, and reads each tag's
 * quad for a centre and size. It then positions pooled RawImages. Each step fills data the next
 * one reads, so the order in OnDirtyVerts matters.
 */
using UnityEngine;
using System.Collections;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using CnControls;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.GUI
{
    public class MobileControl : MonoBehaviour
    {


        public SimpleJoystick Joystick;

        public Button AttackButton;
        public Button JumpButton;
        public Button SuperAttackButton;
        public Text SuperAttackCount;
        public Button PowerAttackButton;
        public Button DashButton;
        public Text DashCount;
        public Button PauseButton;
        public Button ContextButton;

        public Text BossName;
        public Text ScoreCount;
        public Text KickCount;
        public Text PointsCount;
        public Text Hint;

        public Text[] SlayCount;


        /// <summary>
        /// Needs the keys "anchor", "offsetX", "offsetY", "sizeX" and "sizeY"; a missing key or an
        /// anchor string that is not a TextAnchor name throws. Min and max anchors are set equal,
        /// so sizeDelta is the full size and the offset is measured from that point, e.g.
        /// "LowerRight" anchors at (1,0).
        /// </summary>
        private void SetupButton(UnityEngine.UI.Image button, Dictionary<string, ParameterValueSL> parameters)
        {
            RectTransform rt = button.GetComponent<RectTransform>();

            switch((TextAnchor)Enum.Parse(typeof(TextAnchor), parameters["anchor"].GetString))
            {
                case TextAnchor.UpperLeft:
                    rt.anchorMin = Vector2.up;
                    rt.anchorMax = Vector2.up;
                    break;
                case TextAnchor.UpperCenter:
                    rt.anchorMin = new Vector2(0.5f, 1);
                    rt.anchorMax = new Vector2(0.5f, 1);
                    break;
                case TextAnchor.UpperRight:
                    rt.anchorMin = Vector2.one;
                    rt.anchorMax = Vector2.one;
                    break;
                case TextAnchor.MiddleLeft:
                    // Vector2.up * 0.5f is (0, 0.5): left edge, halfway up.
                    rt.anchorMin = Vector2.up * 0.5f;
                    rt.anchorMax = Vector2.up * 0.5f;
                    break;
                case TextAnchor.MiddleCenter:
                    rt.anchorMin = Vector2.one * 0.5f;
                    rt.anchorMax = Vector2.one * 0.5f;
                    break;
                case TextAnchor.MiddleRight:
                    rt.anchorMin = new Vector2(1, 0.5f);
                    rt.anchorMax = new Vector2(1, 0.5f);
                    break;
                case TextAnchor.LowerLeft:
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.zero;
                    break;
                case TextAnchor.LowerCenter:
                    rt.anchorMin = Vector2.right * 0.5f;
                    rt.anchorMax = Vector2.right * 0.5f;
                    break;
                case TextAnchor.LowerRight:
                    rt.anchorMin = Vector2.right;
                    rt.anchorMax = Vector2.right;
                    break;
            }



            rt.anchoredPosition = new Vector2(parameters["offsetX"].GetFloat, parameters["offsetY"].GetFloat);
            rt.sizeDelta = new Vector2(parameters["sizeX"].GetFloat, parameters["sizeY"].GetFloat);
        }

        public void Pause()
        {
            SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
            hud.TryPause();
        }

        public void Reset()
        {
            Animator animator = GetComponent<Animator>();

            animator.SetBool("SlayBar", false);
            animator.SetBool("HitCount", false);
            // Advancing the Animator 5 seconds in one call lets the transitions out of the two
            // cleared states finish at once.
            animator.Update(5);
            JumpButton.interactable = true;
            AttackButton.interactable = true;
        }
    }
    public class InLineImage : MonoBehaviour
    {
        private class ImageData
        {
            public string textureName;
            public Vector3 position;
            public Vector2 size;
            public float widthMul;
            public int index;
        }
        /// <summary>
        /// Cache of textures by tag name; each name is loaded once and kept, even when the load
        /// returned null.
        /// </summary>
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private List<UnityEngine.UI.RawImage> images = new List<UnityEngine.UI.RawImage>();
        /// <summary>
        /// Filled by FillImageDatas, completed by AnalyzeMesh, then consumed and set to null by
        /// UpdateImages.
        /// </summary>
        private List<ImageData> imageDatas;
        /// <summary>
        /// One mesh shared by every instance; it is filled and read within a single OnDirtyVerts
        /// call.
        /// </summary>
        protected static Mesh s_Mesh;
        /// <summary>
        /// Holds the four vertices of the quad being assembled.
        /// </summary>
        readonly UIVertex[] m_TempVerts = new UIVertex[4];

        Text text
        {
            get
            {
                return GetComponent<Text>();
            }
        }

        public void OnEnable()
        {
            text.RegisterDirtyVerticesCallback(OnDirtyVerts);
            // Run once now, because the text may already have built its vertices before this
            // callback was registered.
            OnDirtyVerts();
        }

        public void OnDisable()
        {
            text.UnregisterDirtyVerticesCallback(OnDirtyVerts);
        }

        private void OnDirtyVerts()
        {
            FillImageDatas();
            BuildMesh(workerMesh);
            AnalyzeMesh(workerMesh);
            UpdateImages();
        }


        protected static Mesh workerMesh
        {
            get
            {
                if (s_Mesh == null)
                {
                    s_Mesh = new Mesh();
                    s_Mesh.name = "Shared UI Mesh";
                    // HideAndDontSave keeps the mesh out of the hierarchy and out of saved scenes.
                    s_Mesh.hideFlags = HideFlags.HideAndDontSave;
                }
                return s_Mesh;
            }
        }


        /// <summary>
        /// Repeats Text's own mesh build so the quad positions can be read back. It lays out the
        /// text in the rect size and scales vertices by 1 / pixelsPerUnit (e.g. 2 halves each
        /// position). It shifts them by the pixel-snapping offset of the pivot corner, and groups
        /// every four vertices into one quad.
        /// </summary>
        protected void BuildMesh(Mesh toFill)
        {
            if (text.font == null)
                return;


            Vector2 extents = text.rectTransform.rect.size;
            var settings = text.GetGenerationSettings(extents);
            text.cachedTextGenerator.Populate(text.text, settings);

            Rect rect = text.rectTransform.rect;
            Vector2 pivot = Text.GetTextAnchorPivot(text.alignment);

            Vector2 roundingOffset = Vector2.zero;
            // The snapping corner follows alignment: right-aligned text uses xMax, bottom-aligned
            // uses yMin, otherwise xMin and yMax.
            roundingOffset.x = (pivot.x == 1 ? rect.xMax : rect.xMin);
            roundingOffset.y = (pivot.y == 0 ? rect.yMin : rect.yMax);
            roundingOffset = text.PixelAdjustPoint(roundingOffset) - roundingOffset;


            IList<UIVertex> verts = text.cachedTextGenerator.verts;
            float unitsPerPixel = 1 / text.pixelsPerUnit;
            //Last 4 verts are always a new line... (\n)
            int vertCount = verts.Count - 4;

            using (var vh = new VertexHelper())
            {

                if (roundingOffset != Vector2.zero)
                {
                    for (int i = 0; i < vertCount; i++)
                    {
                        // i & 3 is i mod 4; the quad is added when slot 3 fills, e.g. i = 7 adds
                        // vertices 4–7.
                        int tempVertsIndex = i & 3;
                        m_TempVerts[tempVertsIndex] = verts[i];
                        m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                        m_TempVerts[tempVertsIndex].position.x += roundingOffset.x;
                        m_TempVerts[tempVertsIndex].position.y += roundingOffset.y;
                        if (tempVertsIndex == 3)
                            vh.AddUIVertexQuad(m_TempVerts);
                    }
                }
                else
                {
                    for (int i = 0; i < vertCount; i++)
                    {
                        int tempVertsIndex = i & 3;
                        m_TempVerts[tempVertsIndex] = verts[i];
                        m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
                        if (tempVertsIndex == 3)
                            vh.AddUIVertexQuad(m_TempVerts);
                    }
                }
                vh.FillMesh(toFill);
            }
        }






        /// <summary>
        /// Treats each tag's character position as a quad number, so character n uses vertices 4n
        /// to 4n+3. Tags whose quad lies beyond the mesh are skipped. The centre is the mean of the
        /// four vertices, in the Text's local space.
        /// </summary>
        public void AnalyzeMesh(Mesh mesh)
        {
            if (!text.IsActive())
                return;

            if (imageDatas == null || imageDatas.Count <= 0)
                return;

            Vector3[] verticles = mesh.vertices;
            Color[] color32s = mesh.colors;

            for (int i = 0; i < imageDatas.Count; i++)
            {
                int index = imageDatas[i].index;
                if (index >= mesh.vertices.Length / 4)
                    continue;

                int charIndex = index * 4;
                // Width comes from vertices 0→1 and height from vertices 2→1.
                Vector2 size = new Vector2(verticles[charIndex + 1].x - verticles[charIndex].x,
                                           verticles[charIndex + 1].y - verticles[charIndex + 2].y);

                Vector3 averagePos = Vector3.zero;
                for (int j = 0; j < 4; j++)
                {
                    averagePos += verticles[charIndex + j];
                }
                averagePos *= 0.25f;

                imageDatas[i].position = averagePos;

                size.x *= imageDatas[i].widthMul;
                // Example: a 20×10 quad with w=1.5 becomes 30 wide, then half the height (5) is
                // added to both sides, giving 35×15.
                imageDatas[i].size = size + Vector2.one * size.y * 0.5f;
            }
        }
        void FillImageDatas()
        {
            imageDatas = new List<ImageData>();

            // Lazy matching finds each tag; w must come before name, separated by one space.
            // "<quad size=20 w=1.5 name=btnA />" gives w 1.5 and name "btnA".
            var match = System.Text.RegularExpressions.Regex.Match(text.text, @"<quad.*?w=(\d+(?:\.\d+)?) name=(\w*).*?\/>");


            while(match.Success)
            {
                string name = match.Groups[2].ToString();
                // Invariant culture so "1.5" parses the same on locales that use a decimal comma.
                float widthMul = float.Parse(match.Groups[1].ToString(), System.Globalization.CultureInfo.InvariantCulture);


                if(!textures.ContainsKey(name))
                {
                    textures.Add(name, DRAROLOR.RMS.ResourceManager.LoadUnityResource("GUI/Textures/InLine/"+name, typeof(Texture)) as Texture);
                }
				
				imageDatas.Add(new ImageData()
                {
					textureName = name,
					widthMul = widthMul,
                    index = match.Index

                });
                match = match.NextMatch();
            }
        }

        /// <summary>
        /// Grows the pool of RawImage children to the tag count, named "InLineImage00",
        /// "InLineImage01" and so on. Surplus images are deactivated rather than destroyed, so the
        /// pool never shrinks.
        /// </summary>
        public void UpdateImages()
        {
            if (imageDatas != null)
            {
                while (images.Count < imageDatas.Count)
                {
                    GameObject go = new GameObject("InLineImage" + images.Count.ToString("00"));
                    RectTransform rt = go.AddComponent<RectTransform>();
                    rt.SetParent(transform);
					// SetParent keeps world scale by default, so local scale is reset to match the
					// Text's space.
					rt.localScale = Vector3.one;
                    images.Add(go.AddComponent<RawImage>());
                }
                for (int i = 0; i < images.Count; i++)
                {
                    if (i < imageDatas.Count)
                    {
                        images[i].gameObject.SetActive(true);
						images[i].texture = textures[imageDatas[i].textureName];
                        images[i].transform.localPosition = imageDatas[i].position;
                        images[i].GetComponent<RectTransform>().sizeDelta = imageDatas[i].size;
                    }
                    else
                    {
                        images[i].gameObject.SetActive(false);
                    }
                }
                // Cleared so another call without a fresh FillImageDatas changes nothing.
                imageDatas = null;
            }
        }
    }
}
