/*
 * Shows a text that slides up into place, waits, then slides further up and destroys itself. Show
 * parents the prefab under the given transform or the first UIRoot, sets the panel depth to 888
 * plus the number of started, unclosed instances, sets the text and calls Open.
 */
using UnityEngine;

public class LabelAlert : DisableBehaviour
{
    public UILabel label;

    private static int mCount = 0;

    protected override void Start()
    {
        ++mCount;

        base.Start();
    }

    public void Open()
    {
        transform.localPosition = new Vector3( 0, -50, 0 );
        TweenPosition tweenPosition = TweenPosition.Begin( gameObject, 0.2f, new Vector3( 0, 0, 0 ) );
        tweenPosition.method = UITweener.Method.EaseOut;
        // This handler is one-shot and fires after the 0.2 second rise from y -50 to 0. It starts
        // a 0.3 second EaseIn move from y -10 to 100 after a 1 second delay, and that move ends in
        // Close.
        EventDelegate.Add( tweenPosition.onFinished, delegate ()
          {
              tweenPosition = TweenPosition.Begin( gameObject, 0.3f, new Vector3( 0, 100, 0 ) );
              tweenPosition.delay = 1f;
              tweenPosition.method = UITweener.Method.EaseIn;
              tweenPosition.from = new Vector3( 0, -10f, 0 );
              EventDelegate.Add( tweenPosition.onFinished, Close );
          }, true );
    }

    public void Close()
    {
        GameObject.Destroy( gameObject );

        --mCount;
    }

    public static LabelAlert Show( string text, Transform parent = null )
    {
        GameObject res = AssetManager.LoadAtCommon( "LabelAlert" );
        if( res == null )
            return null;
        if( parent == null && UIRoot.list.Count > 0 )
        {
            parent = UIRoot.list[0].transform;
        }
        GameObject instance = GameObject.Instantiate( res ) as GameObject;

        instance.transform.parent = parent;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localScale = Vector3.one;
        UIPanel panel = instance.GetComponent<UIPanel>();
        panel.depth = 888 + mCount;

        LabelAlert alert = instance.GetComponent<LabelAlert>();
        alert.label.text = text;
        alert.Open();

        return alert;
    }
}
