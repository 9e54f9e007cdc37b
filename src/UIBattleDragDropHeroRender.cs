/*
 * Drag-and-drop for hero cards. Picking a card up raises its depth and saves its spot. Dropping it
 * on another hero swaps depths and position numbers and tweens both cards. Dropping it on a
 * surface takes that surface's depth and position number. Any other drop tweens the card back.
 * Both successful drops report "pos1" and "pos2" to handler.
 */
using UnityEngine;

public class UIBattleDragDropHeroRender : UIDragDropItem {
    public int position;
    public Vector3 savePosition;
    public EventHandler handler;
    protected override void OnDragDropStart() {
        var renderer = GetComponent<UIBattleHalfBodyRender>();
        renderer.BeTopDepth();
        savePosition = transform.localPosition;
        base.OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface) {
        var renderer = GetComponent<UIBattleHalfBodyRender>();
        renderer.ResetDepth();
        if (mCollider != null) {
            // The collider is turned back on before any branch, so the card can be dragged again.
            mCollider.enabled = true;
        }
        if (surface == null) {
            TweenPosition.Begin(gameObject, 0.2f, savePosition);
            return;
        }
        var render1 = surface.GetComponent<UIBattleDragDropHeroRender>();
        if (render1 != null) {
            var renderer1 = render1.GetComponent<UIBattleHalfBodyRender>();
            var depth = renderer1.Depth;
            var pos = render1.position;
            renderer1.Depth = renderer.Depth;
            renderer.Depth = depth;
            render1.position = position;
            position = pos;
            TweenPosition.Begin(renderer1.gameObject, 0.2f, savePosition);
            // The other card's localPosition is read after its tween starts; the tween only
            // advances in later frames, so this is still its old spot.
            TweenPosition.Begin(gameObject, 0.2f, renderer1.transform.localPosition);
            if (handler != null) {
                var val = new ASObject();
                // After the swap, pos1 is this card's new slot and pos2 the other card's. For
                // example, this card at 2 and the other at 5 give pos1 5 and pos2 2.
                val["pos1"] = position;
                val["pos2"] = render1.position;
                 handler(val);
            }
            return;
        }
        var surface1 = surface.GetComponent<UIBattleDragDropSurface>();
        if (surface1 != null) {
            var pos = position;
            renderer.Depth = surface1.depth;
            position = surface1.position;
            TweenPosition.Begin(gameObject, 0.2f, surface1.transform.localPosition);
            if (handler != null) {
                var val = new ASObject();
                val["pos1"] = position;
                // Here pos1 is the surface's position and pos2 the slot this card left.
                val["pos2"] = pos;
                handler(val);
            }
            return;
        }
        TweenPosition.Begin(gameObject, 0.2f, savePosition);
    }
}
