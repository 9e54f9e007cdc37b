/*
 * Keeps one connection-wait popup. It appears one second after Show and, when check is set, stops
 * the socket if Hide has not come within Config.Timeout seconds after that. Show creates the
 * instance on first use and reuses it afterwards, while Hide deactivates it and cancels the
 * pending delay.
 */
using UnityEngine;

public class ConnectAlert : MonoBehaviour
{

    public GameObject alert;
    public UISprite overlay;
    private UIDelayCall mDelay;
    private bool mCheck = true;

    private static ConnectAlert mInstance = null;

    public static void Show( bool check = true )
    {
        if( mInstance == null )
        {
            GameObject res = AssetManager.LoadAtCommon( "ConnectAlert" );
            GameObject instance = GameObject.Instantiate( res ) as GameObject;

            PopupManager.AddPopup( instance, true, false );
            mInstance = instance.GetComponent<ConnectAlert>();
        }

        mInstance.Open( check );
    }

    public static void Hide()
    {
        if( mInstance != null )
        {
            mInstance.Close();
        }
    }

    private void Open( bool check )
    {
        mCheck = check;

        gameObject.SetActive( true );

        mDelay = UIDelayCall.Begin( gameObject, 1.0f, DelayShow );
    }

    private void DelayShow()
    {
        if( mCheck )
        {
            mDelay = UIDelayCall.Begin( gameObject, Config.Timeout, Timeout );
        }
        alert.SetActive( true );
        overlay.alpha = 1.0f;
    }

    private void Timeout()
    {
        Logger.Log( "request timeout..." );
        SocketManager.GetInstance().Stop( true );
    }

    private void Close()
    {
        overlay.alpha = 0.0f;
        gameObject.SetActive( false );
        alert.SetActive( false );

        // mDelay holds the one-second call or, after DelayShow with check on, the timeout call;
        // that call is disabled and its onFinished cleared.
        mDelay.enabled = false;
        mDelay.onFinished = null;
    }

}
