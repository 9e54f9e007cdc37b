/*
 * Checks that a click sent through UICamera runs the UIButton's onClick delegates, that
 * UIButton.current names the button only during that call, and that a disabled button ignores
 * clicks.
 */
using UnityEngine;
using Xunit;

public class NguiTests
{
    [Fact]
    public void ClickThroughUICameraRunsButtonOnClickOnlyWhileEnabled()
    {
        GameObject go = new GameObject("Button");
        UIButton button = go.AddComponent<UIButton>();
        int clicks = 0;
        UIButton seen = null;
        EventDelegate.Add(button.onClick, delegate() { clicks++; seen = UIButton.current; });

        UICamera.Click(go);
        Assert.Equal(1, clicks);
        Assert.Same(button, seen);
        Assert.Null(UIButton.current);

        button.isEnabled = false;
        UICamera.Click(go);
        Assert.Equal(1, clicks);
        Object.DestroyImmediate(go);
    }
}
