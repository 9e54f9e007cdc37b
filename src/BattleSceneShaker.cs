/*
 * Shakes its object along one axis. While enabled, it jumps every 0.05 s to a random offset on the
 * side opposite its current one. Shake starts a shake and schedules EndShake after the duration.
 * StartShake ignores calls while a shake is running, and EndShake stops it and returns the object
 * to zero.
 */
using UnityEngine;

public class BattleSceneShaker : MonoBehaviour {
    public enum Type {
        Horizontal,
        Vertical,
    }
    private Type mType;
    private float mTime;
    private int mMin = 1;
    private int mMax = 4;

    private void Update() {
        mTime += Time.deltaTime;
        if (mTime >= 0.05f) {
            mTime = mTime - 0.05f;
            DoShake();
        }
    }

    private void DoShake() {
        var pos = transform.localPosition;
        // The offset grows with screen height. For example, a roll of 3 with RealHeight 1000 gives
        // 6 units.
        float shakeSpeed = NGUITools.RandomRange(mMin, mMax) * Config.RealHeight * 0.002f;
        if (mType == Type.Vertical) {
            // A positive current offset makes the next one negative, so the object swings back and
            // forth; the other axis is untouched.
            if (pos.y > 0) {
                shakeSpeed = -shakeSpeed;
            }
            pos.y = shakeSpeed;
        } else {
            if (pos.x > 0) {
                shakeSpeed = -shakeSpeed;
            }
            pos.x = shakeSpeed;
        }
        transform.localPosition = pos;
    }

    public void Shake(float duration, Type type = Type.Horizontal) {
        StartShake(type, 1, 4);
        UIDelayCall.Begin(gameObject, duration, EndShake);
    }

    public void StartShake(Type type, int min = 1, int max = 4) {
        if (enabled == true) {
            return;
        }
        mType = type;
        mTime = 0f;
        mMin = min;
        mMax = max;
        enabled = true;
    }

    public void EndShake() {
        enabled = false;
        transform.localPosition = Vector3.zero;
    }
}
