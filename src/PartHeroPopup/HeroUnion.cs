/*
 * Lists a hero's union bonuses. Start gathers the renderers under Form into a list. CommitData
 * clones the first renderer until there is one per entry, fills the renderers in order and hides
 * the extras. It then toggles Tips for an empty list and asks the layout box to arrange the
 * renderers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroUnion : UIAutoCommitBehaviour
	{
		private GameObject mForm;
		private GameObject mTips;
		private UILayoutBox mLayout;
		private List<UIHeroUnionRender> mRenders;
		private List<UnionValue> mDataProvider;
		
		protected override void Start()
		{
			mForm = UnityHelper.GetObject(transform, "Form");
			mTips = UnityHelper.GetObject(transform, "Form/Tips");
			mLayout = mForm.GetComponent<UILayoutBox>();
			mRenders = new List<UIHeroUnionRender>();
			UIHeroUnionRender[] ts = mForm.GetComponentsInChildren<UIHeroUnionRender>();
			for (int i = 0; i < ts.Length; i++)
			{
				mRenders.Add(ts[i]);
			}
			base.Start();
		}
		
		protected override void CommitData()
		{
			if (mDataProvider == null)
			{
				return;
			}
			// Growing needs at least one renderer in the prefab to clone; e.g. 3 renderers and 5
			// unions adds 2 clones.
			if (mRenders.Count < mDataProvider.Count)
			{
				for (int i = mRenders.Count; i < mDataProvider.Count; i++)
				{
					GameObject obj = UnityEngine.Object.Instantiate(mRenders[0].gameObject) as GameObject;
					// Clones share the original's parent and start at zero position with unit
					// scale, leaving placement to the layout box.
					obj.transform.parent = mRenders[0].transform.parent;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = Vector3.zero;
					mRenders.Add(obj.GetComponent<UIHeroUnionRender>());
				}
			}
			for (int i = 0; i < mRenders.Count; i++)
			{
				if (i < mDataProvider.Count)
				{
					mRenders[i].Data = mDataProvider[i];
				}
				else
				{
					mRenders[i].gameObject.SetActive(false);
				}
			}
			mTips.SetActive(mDataProvider.Count == 0);
			mLayout.layoutNow = true;
		}
		
		//Properties

		public List<UnionValue> DataProvider
		{
			get { return mDataProvider; }
			set { mDataProvider = value; InvalidNow(); }
		}
	}
}
