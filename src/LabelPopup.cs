/*
 * Floats short green messages up from the parent's centre, one at a time. Show creates a shared
 * panel object on first use and queues each message. Play dequeues one every 0.3s, tweens it up
 * 180 units, fades it and destroys it. mCount counts live labels and also sets their depth; when
 * it falls back to zero, the panel destroys itself and clears the singleton. The overloads turn
 * lists, delimited strings and attribute changes into separate messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabelPopup : MonoBehaviour {
    private static LabelPopup mInstance = null;

    private Queue<string> mQueue;
    private int mCount;
    private bool mPlaying;

    /// <summary>
    /// Null or empty messages are dropped. Play starts only when nothing is playing, so a running
    /// chain picks up new messages.
    /// </summary>
    private void Enqueue(string msg) {
        if (mQueue == null) {
            mQueue = new Queue<string>();
        }

        if (msg != null && msg != string.Empty) {
            mQueue.Enqueue(msg);
        }

        if (mQueue.Count > 0 && !mPlaying) {
            mPlaying = true;
            Play();
        }
    }

    /// <summary>
    /// Reschedules itself every 0.3s while messages remain; an empty queue ends the chain and
    /// clears mPlaying.
    /// </summary>
    private void Play() {
        if (mQueue == null || mQueue.Count == 0) {
            mPlaying = false;
            return;
        }

        GameObject prefab = AssetManager.LoadAtControls("LabelPopupRender");
        string temp = mQueue.Dequeue();
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        UILabel name = go.GetComponent<UILabel>();
        name.text = "[00e600]" + temp + "[-]";

        // Each new label gets a higher depth than the live ones, so later messages draw on top.
        name.depth = mCount++;
        TweenPosition offset = TweenPosition.Begin(go, 0.7f, new Vector3(0, 180f, 0));
        offset.method = UITweener.Method.EaseOut;

        EventDelegate.Add(offset.onFinished, () => {
            TweenAlpha alpha = TweenAlpha.Begin(go, 0.05f, 0f);
            alpha.delay = 0.3f;
            EventDelegate.Add(alpha.onFinished, () => {
                Destroy(go);
                // Only the last live label tears down the shared object, so the next Show builds a
                // fresh one.
                if (--mCount == 0) {
                    Destroy(gameObject);
                    mInstance = null;
                }
            });
        }, true);

        UIDelayCall.Begin(gameObject, 0.3f, Play);
    }

    /// <summary>
    /// With no parent given, the first UIRoot is used. The parent only matters when the shared
    /// object is first created.
    /// </summary>
    public static void Show(string msg, Transform parent = null) {
        if (mInstance == null) {
            if (parent == null) {
                parent = UIRoot.list[0].transform;
            }

            GameObject go = new GameObject();
            go.layer = parent.gameObject.layer;
            go.transform.parent = parent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = "LabelPopup";

            UIPanel panel = go.AddComponent<UIPanel>();
            panel.depth = 88;

            mInstance = go.AddComponent<LabelPopup>();
        }
        mInstance.Enqueue(msg);
    }

    public static void Show(List<string> msgs, Transform parent = null) {
        if (msgs == null) {
            return;
        }

        for (int i = 0; i < msgs.Count; i++) {
            Show(msgs[i], parent);
        }
    }
    /// <summary>
    /// Empty pieces are skipped, e.g. "a||b" split on '|' yields two messages.
    /// </summary>
    public static void Show(string msgs, char spliter, Transform parent = null) {
        string[] strs = msgs.Split(spliter);
        for (int i = 0; i < strs.Length; i++) {
            if (strs[i] != string.Empty) {
                Show(strs[i], parent);
            }
        }
    }

    /// <summary>
    /// Builds one multi-line message. Gains get a plus sign, losses are red, zero values are left
    /// out, and the "0" format rounds to whole numbers. When every value is zero the text stays
    /// empty and nothing is queued.
    /// </summary>
    public static void Show(AttributeValue value, Transform parent = null) {
        if (value == null) {
            return;
        }

        string text = string.Empty;

        if (value.hp > 0f) {
            text += "生命" + "+" + value.hp.ToString("0");
        } else if (value.hp < 0f) {
            text += ColorConfig.FormatText("生命" + value.hp.ToString("0"), ColorConfig.RedString);
        }

        if (value.damage > 0f) {
            text += "\n" + "攻擊" + "+" + value.damage.ToString("0");
        } else if (value.damage < 0f) {
            text += "\n" + ColorConfig.FormatText("攻擊" + value.damage.ToString("0"), ColorConfig.RedString);
        }

        if (value.phyDefend > 0f) {
            text += "\n" + "物防" + "+" + value.phyDefend.ToString("0");
        } else if (value.phyDefend < 0f) {
            text += "\n" + ColorConfig.FormatText("物防" + value.phyDefend.ToString("0"), ColorConfig.RedString);
        }

        if (value.magDefend > 0f) {
            text += "\n" + "法防" + "+" + value.magDefend.ToString("0");
        } else if (value.magDefend < 0f) {
            text += "\n" + ColorConfig.FormatText("法防" + value.magDefend.ToString("0"), ColorConfig.RedString);
        }

        Show(text, parent);
    }
}
