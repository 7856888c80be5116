// Replacement for the SuperScrollView grid list view: items are made from the template registered under a
// name, every index of the count is shown, and a refresh recycles each shown item and fills its index again.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperScrollView
{
	public class GridViewLayoutParam
	{
		public int mColumnOrRowCount;
		public float mItemWidthOrHeight;
		public float mPadding1;
		public float mPadding2;
	}

	public class LoopStaggeredGridViewItem : MonoBehaviour
	{
		public RectTransform CachedRectTransform { get { return (RectTransform)transform; } }
	}

	public class LoopStaggeredGridView : MonoBehaviour
	{
		/// <summary>
		/// Here the templates are factories keyed by name; the plug-in instead takes prefabs set in
		/// the inspector.
		/// </summary>
		public Dictionary<string, Func<LoopStaggeredGridViewItem>> mItemTemplates = new Dictionary<string, Func<LoopStaggeredGridViewItem>>();
		public Action<LoopStaggeredGridViewItem> mOnItemIsBeingRecycled;
		private Func<LoopStaggeredGridView, int, LoopStaggeredGridViewItem> mOnGetItemByItemIndex;
		private GridViewLayoutParam mLayoutParam;
		private List<LoopStaggeredGridViewItem> mShownItems = new List<LoopStaggeredGridViewItem>();
		private List<LoopStaggeredGridViewItem> mPool = new List<LoopStaggeredGridViewItem>();

		public void InitListView(int itemTotalCount, GridViewLayoutParam layoutParam, Func<LoopStaggeredGridView, int, LoopStaggeredGridViewItem> onGetItemByItemIndex)
		{
			mLayoutParam = layoutParam;
			mOnGetItemByItemIndex = onGetItemByItemIndex;
			for (int i = 0; i < itemTotalCount; i++) mShownItems.Add(null);
			RefreshAllShownItem();
		}

		public LoopStaggeredGridViewItem NewListViewItem(string itemPrefabName)
		{
			LoopStaggeredGridViewItem item = mPool.Find(i => i.name == itemPrefabName);
			if (item == null) item = mItemTemplates[itemPrefabName]();
			mPool.Remove(item);
			item.transform.SetParent(GetComponent<UnityEngine.UI.ScrollRect>().content);
			return item;
		}

		public void RefreshAllShownItem()
		{
			for (int i = 0; i < mShownItems.Count; i++)
			{
				if (mShownItems[i] != null)
				{
					mOnItemIsBeingRecycled(mShownItems[i]);
					mPool.Add(mShownItems[i]);
				}
				mShownItems[i] = mOnGetItemByItemIndex(this, i);
				if (mShownItems[i] == null) continue;
				int row = i / mLayoutParam.mColumnOrRowCount, column = i % mLayoutParam.mColumnOrRowCount;
				// Items sit on a fixed grid by index, each row one item size lower; the plug-in's
				// staggered view stacks each item by its own height.
				mShownItems[i].transform.position = new Vector3(column * mLayoutParam.mItemWidthOrHeight, -mLayoutParam.mPadding1 - row * mLayoutParam.mItemWidthOrHeight, 0);
			}
		}

		public LoopStaggeredGridViewItem GetShownItemByItemIndex(int itemIndex)
		{
			return itemIndex >= 0 && itemIndex < mShownItems.Count ? mShownItems[itemIndex] : null;
		}
	}
}
