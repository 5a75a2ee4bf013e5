/*
 * Keeps data items in a plain array, looks them up by name with a linear scan, and appends an item
 * only when no item of that name is present. The base DataItem always reports an empty Name.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	using System;
	using System.Xml.Serialization;
	
	using UnityEngine;

	public class DataList
	{
		[XmlIgnore]
		public DataItem[] dataItems;
		
		[XmlIgnore]
		public virtual DataItem[] Data
		{
			get
			{
				return this.dataItems;
			}
			set
			{
				this.dataItems = value;
			}
		}
		
		/// <summary>
		/// Returns the first item whose Name equals name, cast to T. A null array or no match gives
		/// null, and a match of another type makes the cast throw.
		/// </summary>
		public virtual T GetItemByName<T>(string name) where T : DataItem
		{
			if (Data != null)
			{
				for (int i = 0; i < Data.Length; i++)
				{
					if (Data[i].Name == name)
					{
						return (T)Data[i];
					}
				}
			}
			
			return null;
		}
		
		public virtual bool HasItemByName(string name)
		{
			if (Data != null)
			{
				for (int i = 0; i < Data.Length; i++)
				{
					if (Data[i].Name == name)
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// An item whose name is already present is dropped. Otherwise the array is copied into a
		/// new one that is one slot longer, so each add costs a full copy.
		/// </summary>
		public virtual void AddItem<T>(DataItem DataItem) where T: DataItem
		{
			if (GetItemByName<T>((DataItem as DataItem).Name) == null)
			{
				DataItem[] newList = new DataItem[Data.Length + 1];
				Array.Copy(Data, newList, Data.Length);
				
				newList[newList.Length - 1] = (T)DataItem;
				
				Data = newList;
			}
		}
	}
	
	[Serializable]
	public class DataItem : IDataItem
	{
		public virtual string Name
		{
			get
			{
				return string.Empty;
			}
		}
	}
}
