/*
 * Formats one forge attribute row. Each side's "key,amount" string is looked up in the numeric
 * table and written as a coloured name and bonus. Both results are then merged into the centre
 * label, and the left and right labels are hidden. Start resolves the three labels before the base
 * Start runs.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
    public class UIForgeEquipAttributeItemRenderer : UIItemRenderer
    {
        private UILabel mLeft;	//左边属性值
        private UILabel mRight;	//右边属性值
        private UILabel mCenter;	//居中装备属性值

        #region 初始化
        protected override void Start()
        {
            InitView();
            base.Start();
        }

        private void InitView()
        {
            mLeft = transform.GetLabel("Left");
            mRight = transform.GetLabel("Right");
            mCenter = transform.GetLabel("Center");
        }
        #endregion

        #region 保护方法
        /// <summary>
        /// Expects mData to be a ForgeEquipAttributeValue whose strings have the form "key,amount".
        /// The key selects an XmlNumericBaseCell whose num_type picks the format: 1 gives "+amount"
        /// and 2 gives "+amount%". For example, "k,50" with num_type 2 yields a green "+50%" after
        /// the yellow display name.
        /// </summary>
        protected override void CommitData()
        {
            ForgeEquipAttributeValue value = mData as ForgeEquipAttributeValue;

            string[] leftAdd = value.leftAttribute.Split(',');
            XmlNumericBaseCell xnb1 = XmlModel.Get<XmlNumericBaseCell>(leftAdd[0]);
            // Any num_type other than 1 or 2 leaves mLeft.text with whatever text it already had.
            if (xnb1.num_type == 1)
            {
                mLeft.text = "[ffff00]" + xnb1.display + "：[-][00ff00]+" + leftAdd[1] + "[-]";
            }
            else if (xnb1.num_type == 2)
            {
                mLeft.text = "[ffff00]" + xnb1.display + "：[-][00ff00]+" + leftAdd[1] + "%[-]";
            }

            // A null right attribute clears the right text, so the centre line ends with just the
            // three separating spaces.
            if (value.rightAttribute != null)
            {
                string[] rightAdd = value.rightAttribute.Split(',');
                XmlNumericBaseCell xnb2 = XmlModel.Get<XmlNumericBaseCell>(rightAdd[0]);
                if (xnb2.num_type == 1)
                {
                    mRight.text = "[ffff00]" + xnb2.display + "：[-][00ff00]+" + rightAdd[1] + "[-]";
                }
                else if (xnb2.num_type == 2)
                {
                    mRight.text = "[ffff00]" + xnb2.display + "：[-][00ff00]+" + rightAdd[1] + "%[-]";
                }
            }
            else
            {
                mRight.text = string.Empty;
            }

            // Only the centre label stays visible; the side labels hold the formatted halves that
            // are joined below.
            mLeft.gameObject.SetActive(false);
            mRight.gameObject.SetActive(false);

            mCenter.text = mLeft.text + "   " + mRight.text;
        }
        #endregion
    }
}
