/*
 * Shows one chapter entry: Setup reveals it with a caption and icon and makes it clickable only
 * when active is true, while Hide deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.GUI
{
    public class ChapterButton : MonoBehaviour
    {
        [SerializeField]
        public RawImage icon;
        [SerializeField]
        public Text caption;
        [SerializeField]
        public Button button;

        public void Setup(Texture icon, string caption, int index, bool active)
        {
            gameObject.SetActive(true);
            this.caption.text = caption;
            this.icon.texture = icon;
            button.interactable = active;
        }
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
