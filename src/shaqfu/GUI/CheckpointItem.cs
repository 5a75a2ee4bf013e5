/*
 * Renders one chapter checkpoint tile. Setup sets the icon and localized name and then calls
 * SetLocked, Select and Deselect set the highlight, and pointer events show a hover frame and
 * forward clicks to the OnClick action the chapter menu assigns. The _selected flag keeps the
 * frame visible when the pointer leaves a selected tile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using com.lordazo.shaqfu.Unity;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// чекпоинт чаптера
	/// </summary>
	public class CheckpointItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		public RawImage Icon;
		public Image Lock;
		public Text Name;
		public Image Frame;

		public System.Action OnClick;

		private bool _selected;

		[SerializeField]
		private GameObject _lock;
		public bool interactable = true;

		public void Setup(Texture Icon, string Name, Material material, GameObject lockPrefab)
		{
			this.Icon.texture = Icon;
			this.Name.GetComponent<LocalizedText> ().SetKey (Name);

			SetLocked (material, lockPrefab);
		}

		/// <summary>
		/// A material on its own shows the Lock image, hides the name and tints the icon. A prefab
		/// takes priority: the name stays visible, and a single lock instance is created and reused
		/// until a null prefab destroys it.
		/// </summary>
		public void SetLocked(Material material, GameObject lockPrefab)
		{
			Lock.gameObject.SetActive (null != material && null == lockPrefab);
			Name.gameObject.SetActive (null == material || null != lockPrefab);

			if (null == lockPrefab && null != _lock) {
				Destroy (_lock);
			} else if (null != lockPrefab && null == _lock) {
				_lock = Instantiate (lockPrefab, transform);
			}

			this.Icon.material = lockPrefab == null ? material : null;
			this.Icon.color = lockPrefab == null && null != material ? new Color (0.299f, 0.587f, 0.114f, 1) : Color.white;
		}

		public void Select()
		{
			this.Name.color = Color.white;
			this.Frame.color = Color.white;

			_selected = true;
		}

		public void Deselect()
		{
			this.Name.color = new Color (1, 1, 1, 0.5f);
			this.Frame.color = Color.clear;

			_selected = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			if (interactable)
			{
				Frame.color = Color.white;
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (interactable && !_selected)
			{
				Frame.color = Color.clear;
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && null != OnClick)
			{
				OnClick ();
			}
		}
	}
}
