/*
 * Holds the scene references for one chapter panel: its points, caption and stage texts, frame,
 * checkpoint entries and scroll view.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using com.lordazo.shaqfu.Core;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
    public class ChapterItem:MonoBehaviour
    {
        public Text Points;
        public Text Caption;
        public Text Stage;
        public RectTransform Frame;
        public List<CheckpointItem> CheckpointItems;
        public ScrollRectPlus ChapterScroll;
    }
}
