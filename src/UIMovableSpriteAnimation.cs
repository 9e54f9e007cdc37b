/// <summary>
/// Adds a straight-line move to a sprite animation. Move stores the target, the travel time and a
/// velocity, and turns the node toward its heading. Update then steps the node each frame until the
/// time runs out, snaps it to the target, calls onMoveFinished, and destroys the object if
/// destroyOnFinish is set.
/// </summary>
[UnityEngine.RequireComponent(typeof(UISprite))]
public class UIMovableSpriteAnimation : UIAnimation {

    public EventDelegate.Callback onMoveFinished;

    private bool mMove;
    private float mMoveTime;
    private UnityEngine.Vector3 mMoveSpeed;
    private UnityEngine.Vector3 mMoveTarget;

    protected override void Update()
    {
        base.Update();
        if (mMove) {
            mMoveTime -= UnityEngine.Time.deltaTime;
            if (mMoveTime > 0) {
                UnityEngine.Vector3 deltaPos = mMoveSpeed * UnityEngine.Time.deltaTime;
                transform.localPosition += deltaPos;
            } else {
                mMove = false;
                // Snapping to the target drops whatever overshoot the last frame step produced.
                transform.localPosition = mMoveTarget;
                if (onMoveFinished != null) {
                    onMoveFinished.Invoke();
                }
                if (destroyOnFinish) {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Move(float speed, UnityEngine.Vector3 target)
    {
        UnityEngine.Vector3 v = target - transform.localPosition;
        mMoveTarget = target;
        // For example, a target 300 units away at speed 150 takes 2 seconds.
        mMoveTime = v.magnitude / speed;
        mMoveSpeed = v.normalized * speed;
        if (mMoveSpeed.x != 0) {
            UnityEngine.Vector3 eulerAngles = transform.localEulerAngles;
            // The z rotation is -atan(x/y) in degrees. A move straight right has y 0, so atan of
            // +infinity gives 90 and z becomes -90. A move with no x component keeps the old
            // rotation.
            float f = UnityEngine.Mathf.Atan(mMoveSpeed.x / mMoveSpeed.y);
            eulerAngles.z = -f * 180 / UnityEngine.Mathf.PI;
            transform.localEulerAngles = eulerAngles;
        }
        mMove = true;
    }

    public void Invert(bool vertical = true)
    {
        // Mirrors the node by negating one scale axis, so calling it twice restores the scale.
        UnityEngine.Vector3 scale = transform.localScale;
        if (vertical) {
            scale.y = -scale.y;
        } else{
            scale.x = -scale.x;
        }
        transform.localScale = scale;
    }
}
