/**
 * 区域固定ScrollView
 * 像排行榜这样已经确定区域只需要显示定量Item的
 * 作为ScrollView不需要重置Bounds
 * 请将ScrollView放入需要作为区域的节点中
 **/
public class UIListScrollView : UIScrollView {

    /**
	 * 保留了Bounds的计算 高度或宽度为0就显示不出来滚动条
	 **/
    protected UnityEngine.Bounds mCustomBounds;
    /// <summary>
    /// Only the size is tested in bounds, so custom bounds of zero size are ignored whatever their
    /// center.
    /// </summary>
    public UnityEngine.Bounds CustomBounds {
        set {
            mCustomBounds = value;
        }
	}

    protected UnityEngine.Vector3 mBoundsMax;
    public UnityEngine.Vector3 BoundsMax {
        set {
            mBoundsMax = value;
		}
    }

    protected UnityEngine.Vector3 mBoundsMin;
    public UnityEngine.Vector3 BoundsMin {
        set {
            mBoundsMin = value;
        }
    }

    /// <summary>
    /// Returns CustomBounds when its size is non-zero. Otherwise it measures the widgets once and
    /// caches the result while mCalculatedBounds stays true. BoundsMax or BoundsMin then replaces
    /// that corner only when it is non-zero, so a zero vector acts as unset.
    /// </summary>
    public override UnityEngine.Bounds bounds {
        get {
            if (!mCustomBounds.size.Equals(UnityEngine.Vector3.zero)) {
                return mCustomBounds;
            }
            if (!mCalculatedBounds) {
                mCalculatedBounds = true;
                mTrans = transform;
                // Measures this node's child widgets relative to this same transform.
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
                if (mBoundsMax != UnityEngine.Vector3.zero) {
                    mBounds.max = mBoundsMax;
				}
                if (mBoundsMin != UnityEngine.Vector3.zero) {
                    mBounds.min = mBoundsMin;
                }
			}
            return mBounds;
        }
    }
}
