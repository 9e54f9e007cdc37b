/*
 * Shows a screen whose bottom button sends "ContinueGame" to LoginModel's observers and then
 * removes the screen.
 */
using UnityEngine;

public class ProtocolController : MonoBehaviour
{
    private LoginModel mModel;

    private void Start()
    {
        mModel = ModelManager.GetModel<LoginModel>();

        UIButton button = UnityHelper.GetButton(transform, "Bottom/Button");

        EventDelegate.Add(button.onClick, OnContinue);
    }

    private void OnContinue()
    {
        mModel.NotifyAnObserver("ContinueGame", null);
        Destroy(gameObject);
    }
}
