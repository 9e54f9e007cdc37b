/*
 * Lists a hero's awake skills in a fixed set of renderers found under Form at Start. CommitData
 * hands each list entry to the renderer at the same index and hides the renderers left over. It
 * shows the Tips object only for an empty list and asks the layout box to rearrange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroAwakeSkill : UIAutoCommitBehaviour
	{
		private GameObject mForm;
		private GameObject mTips;
		private UILayoutBox mLayout;
		private UIHeroAwakeSkillRender[] mRenders;
		private List<AwakeSkillValue> mDataProvider;
		
		protected override void Start()
		{
			mForm = UnityHelper.GetObject(transform, "Form");
			mTips = UnityHelper.GetObject(transform, "Form/Tips");
			mLayout = mForm.GetComponent<UILayoutBox>();
			mRenders = mForm.GetComponentsInChildren<UIHeroAwakeSkillRender>();
			base.Start();
		}

		protected override void CommitData()
		{
			if (mDataProvider == null)
			{
				return;
			}
			// The loop runs over renderers, so entries beyond the number of renderers are not
			// shown.
			for (int i = 0; i < mRenders.Length; i++)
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

		public List<AwakeSkillValue> DataProvider
		{
			get { return mDataProvider; }
			set { mDataProvider = value; InvalidNow(); }
		}
	}
}
