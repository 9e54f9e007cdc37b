/*
 * Shows one family building from a FamilyTeachInfoValue: its name from the XmlBpBexp table and its
 * level. It also shows an upgrade button, but only for users whose family_place is 1 or 2 and only
 * once the family's allscore has reached the entry's nonzero max. For three buildings, identified
 * by this GameObject's name, it turns a NumberFlag badge on the title on or off, based on the
 * user's ext_icon counters or the entry status. The build and upgrade buttons raise
 * Open_building_win and Upgrade_building with the entry.
 */
using UnityEngine;

    public class UIArmyBuildItemRenderer : UIItemRenderer
    {
        public UIButton buildBtn;
        public UILabel buildName;
        public UILabel lvLabel;
        public UIButton lvUpBtn;
        private UISprite mTittle;
        protected override void Start()
        {
            mTittle = UnityHelper.GetSprite(transform, "Title");

            EventDelegate.Add(buildBtn.onClick, OnBuild);
            EventDelegate.Add(lvUpBtn.onClick, OnLvUp);
            base.Start();
        }
        

        protected override void CommitData()
        {
            if (mData != null)
            {
                FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;

                buildName.text = XmlModel.Get<XmlBpBexp>(info.tid).name;
                lvLabel.text = "Lv." + info.lv;
                ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
                // Example: family_place 2, allscore 500 and max 400 show the button. A max of 0
                // hides it whatever the score, and so does family_place 0 or 3.
                if (GlobalModel.GetUser().family_place < 3 && GlobalModel.GetUser().family_place > 0 && model.MyFamilyData.familyInfo.allscore >= info.max && info.max != 0)
                {
                    lvUpBtn.gameObject.SetActive(true);
                }
                else
                {
                    lvUpBtn.gameObject.SetActive(false);
                }
                // The switch keys on the GameObject's name, not on the data, so these cases apply
                // only to items whose names match these ids.
                switch (gameObject.name)
                {
                    case "200005":
                        // For 200005 the badge shows if ext_icon slot 17 or 23 is positive or the
                        // entry status is 1. For the other two buildings it shows when their slot
                        // is zero.
                        if (GlobalModel.GetUser().ext_icon[17] > 0 || GlobalModel.GetUser().ext_icon[23] > 0 || info.status == 1)
                        {
                            SetFlag(true, 0);
                        }
                        else {
                            SetFlag(false, 0);
                        }
                        break;
                    case "200002":
                        if (GlobalModel.GetUser().ext_icon[0] == 0)
                        {
                            SetFlag(true, 0);
                        }
                        else
                        {
                            SetFlag(false, 0);
                        }
                        break;
                    case "200001":
                        if (GlobalModel.GetUser().ext_icon[22] == 0)
                        {
                            SetFlag(true, 0);
                        }
                        else
                        {
                            SetFlag(false, 0);
                        }
                        break;
                }
            }

        }

        void OnBuild()
        {
            AudioManager.PlayButtonSound();
            eventHandler("Open_building_win", mData);
        }

        void OnLvUp()
        {
            AudioManager.PlayButtonSound();
            eventHandler("Upgrade_building",mData);
        }

        /// <summary>
        /// flag adds or removes the NumberFlag child on the title sprite. num fills its label only
        /// when positive, and every call in this class passes 0.
        /// </summary>
        public void SetFlag(bool flag, int num)
        {
            GameObject item = gameObject;
            if (item != null)
            {
                Transform unread = mTittle.transform.Find("NumberFlag");
                if (flag)
                {
                    // A badge is created only if none exists, so repeated true calls keep a single
                    // badge and do not update its number.
                    if (unread == null)
                    {
                        GameObject prefab = AssetManager.LoadAtModule("NumberFlag", "City");
                        GameObject flagObj = GameObject.Instantiate(prefab) as GameObject;
                        flagObj.name = "NumberFlag";
                        flagObj.transform.parent = mTittle.transform;
                        flagObj.transform.localScale = Vector3.one;
                        flagObj.transform.localPosition = new Vector3(-8, 15, 0);
                        UISprite butSprite = item.GetComponent<UISprite>();
                        UISprite flagSprite = flagObj.GetComponent<UISprite>();

                        if (butSprite != null)
                        {
                            // The badge is drawn one depth above this item's own sprite, when the
                            // item has one.
                            flagSprite.depth = butSprite.depth + 1;
                        }

                        if (num > 0)
                        {
                            UILabel msgLabel = flagObj.GetComponentInChildren<UILabel>();
                            msgLabel.text = num.ToString();
                            msgLabel.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (unread != null)
                    {
                        GameObject.Destroy(unread.gameObject);
                    }
                }
            }
        }

    }
