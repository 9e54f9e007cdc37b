/*
 * A draggable hero card for the formation designer, built on NGUI's UIDragDropItem. Each card sits
 * under a UIFormationDragDropSurface whose itemRenderer refers to it. Dropping on another surface
 * moves the card there, or swaps it with the card already there, and tweens the moved cards into
 * place. When the two slot positions differ, both positions are reported through eventHandler. A
 * drop away from any surface tweens the card back. CommitData fills the card from the public data
 * field.
 */
using UnityEngine;

public class UIFormationDesignCardRenderer : UIDragDropItem {
    /// <summary>
    /// Shared by all cards: the card dragged most recently, kept so its panel depth can be lowered
    /// when another card is picked up.
    /// </summary>
    public static UIFormationDesignCardRenderer LastDragItem;
    public UITexture body;
    public UITexture border;
    public UILabel level;
    public UIPanel panel;		
    public UILabel name;


    public EventHandler eventHandler;
    public HeroValue data;

    public UISprite race;
    public UISprite relive;
    public UISprite[] stars;


    protected override void OnDragDropStart() {
        if (LastDragItem != null) {
            // The previous card drops to depth 78 and this one rises to 79, so the dragged card
            // draws above the rest.
            LastDragItem.panel.depth = 78;
        }
        panel.depth = 79;

        LastDragItem = this;


        base.OnDragDropStart();

    }
    protected override void OnDragDropRelease(GameObject surface) {
        // mParent is the object the card sat under when the drag began, which is its home surface.
        UIFormationDragDropSurface dragSurface = mParent.GetComponent<UIFormationDragDropSurface>();
        UIFormationDragDropSurface dropSurface = null;

        if (surface != null) {
            dropSurface = surface.GetComponent<UIFormationDragDropSurface>();
            if (dropSurface == null) {
                // A drop on a child of a surface, such as the card lying on it, is resolved
                // through that child's parent.
                dropSurface = surface.transform.parent.GetComponent<UIFormationDragDropSurface>();
            }
        }
        if (dropSurface != null) {
            // Occupied target: the two cards swap parents, both tween to the slot anchor, and the
            // surfaces' itemRenderer references are swapped to match.
            if (dropSurface.itemRenderer != null) {
                transform.parent = dropSurface.transform;
                dropSurface.itemRenderer.transform.parent = dragSurface.transform;					
                AdjustPosition(dragSurface.itemRenderer);
                AdjustPosition(dropSurface.itemRenderer);

                GameObject tempSquare = dragSurface.itemRenderer;
                dragSurface.itemRenderer = dropSurface.itemRenderer;
                dropSurface.itemRenderer = tempSquare;

            } else {
                transform.parent = dropSurface.transform;
                AdjustPosition(dragSurface.itemRenderer);

                // Empty target: the card moves over, and its old surface is left holding no
                // renderer.
                dropSurface.itemRenderer = dragSurface.itemRenderer;
                dragSurface.itemRenderer = null;
            }
            if (eventHandler != null) {
				// Only a move between different positions is reported, as an ASObject with pos1 as
				// the source and pos2 as the target.
				if(dragSurface.position != dropSurface.position) 
				{
	                ASObject param = new ASObject();
	                param["pos1"] = dragSurface.position;
	                param["pos2"] = dropSurface.position;
	                eventHandler.Invoke(param);
				}
            }
        } else {
			AdjustPosition(dragSurface.itemRenderer);
		}
        // The collider is re-enabled at the end of every release, whatever the drop result.
        if (mCollider != null) {
            mCollider.enabled = true;
        }
    }
    /// <summary>
    /// Reuses the object's TweenPosition or adds one, then tweens from the current local position
    /// to (0, 35, 0) over 0.2 seconds. ResetToBeginning restarts a tween that has already run.
    /// </summary>
    private void AdjustPosition(GameObject go) {		
		TweenPosition tp = go.GetComponent<TweenPosition>();
		if (tp == null) {
			tp = go.AddComponent<TweenPosition>();	
		}
        
     
        tp.from = go.transform.localPosition;
		tp.to = new Vector3(Vector3.zero.x,Vector3.zero.y+35f,Vector3.zero.z);
		tp.duration = 0.2f;
		tp.ResetToBeginning();
		tp.enabled = true;
	}

    public void CommitData() {
        if (data != null) {
            XmlHero xml = XmlModel.Get<XmlHero>(data.hero_id);
            body.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xml.body_img));
            // The body texture is set to 238 by 238 whatever the source size.
            body.height = 238;
            body.width = 238;
            
            name.text = data.hero_name;
            race.spriteName = "body_race_" + xml.race;
            relive.spriteName = "relive_" + data.relive_level;
            for (int i = 0; i < stars.Length; i++) {
                stars[i].gameObject.SetActive(i < xml.quality);
            }
            level.text = data.hero_level.ToString();

        }
    }
}
