using System;
using System.Collections.Generic;

/// <summary>
/// The per-frame driver: Index.Update calls Update once a frame, which runs the update handlers,
/// the timers, the delayed calls and the calls queued for the next frame.
/// A handler may be added more than once and then runs once for each registration; a remove
/// drops every registration equal to the given delegate (same target and method).
/// </summary>
public class UpdateManager
{
    private class TimerItem
    {
        public VoidEventHandler handler;
        public float interval;
        /// <summary> Calls left; -1 repeats until removed. </summary>
        public int count;
        public float time;
        public bool removed;
    }

    private class DelayItem
    {
        public VoidEventHandler voidHandler;
        public EventHandler handler;
        public object data;
        public float delay;
        public bool removed;
    }

    private class NextFrameItem
    {
        public EventHandler handler;
        public object data;
    }

    private List<UpdateHandler> mUpdateHandlers;
    private List<TimerItem> mTimers;
    private List<DelayItem> mDelayCalls;
    private List<NextFrameItem> mNextFrameCalls;
    private object mLock;

    private UpdateManager()
    {
        mUpdateHandlers = new List<UpdateHandler>();
        mTimers = new List<TimerItem>();
        mDelayCalls = new List<DelayItem>();
        mNextFrameCalls = new List<NextFrameItem>();
        mLock = new object();
    }

    #region 初始化
    private static UpdateManager mInstance = null;

    public static UpdateManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new UpdateManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Drops every handler, timer and pending call. GetInstance then builds a fresh manager.
    /// </summary>
    public static void DisposeInstance()
    {
        if (mInstance != null)
        {
            mInstance.Destroy();
            mInstance = null;
        }
    }
    #endregion

    #region Update
    public void Update(float deltaTime)
    {
        // Each list is copied first, so handlers may add or remove entries while they run. An
        // entry added during this frame first runs on the next one.
        UpdateHandler[] updates = mUpdateHandlers.ToArray();
        for (int i = 0; i < updates.Length; i++)
        {
            if (mUpdateHandlers.Contains(updates[i]))
            {
                updates[i](deltaTime);
            }
        }

        // A timer fires at most once a frame, so an interval shorter than a frame fires every
        // frame.
        TimerItem[] timers = mTimers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            TimerItem timer = timers[i];
            if (timer.removed)
            {
                continue;
            }
            timer.time += deltaTime;
            if (timer.time < timer.interval)
            {
                continue;
            }
            timer.time -= timer.interval;
            if (timer.time >= timer.interval)
            {
                timer.time = 0f;
            }
            if (timer.count > 0)
            {
                timer.count--;
                if (timer.count == 0)
                {
                    RemoveTimer(timer);
                }
            }
            timer.handler();
        }

        DelayItem[] delays = mDelayCalls.ToArray();
        for (int i = 0; i < delays.Length; i++)
        {
            DelayItem item = delays[i];
            if (item.removed)
            {
                continue;
            }
            item.delay -= deltaTime;
            if (item.delay > 0f)
            {
                continue;
            }
            item.removed = true;
            mDelayCalls.Remove(item);
            if (item.voidHandler != null)
            {
                item.voidHandler();
            }
            else
            {
                item.handler(item.data);
            }
        }

        // Calls queued from any thread before this point run now; calls queued while they run
        // wait for the next frame.
        List<NextFrameItem> calls;
        lock (mLock)
        {
            if (mNextFrameCalls.Count == 0)
            {
                return;
            }
            calls = mNextFrameCalls;
            mNextFrameCalls = new List<NextFrameItem>();
        }
        for (int i = 0; i < calls.Count; i++)
        {
            calls[i].handler(calls[i].data);
        }
    }
    #endregion

    #region Update Handler
    /// <summary>
    /// The handler is called every frame with the frame's delta time.
    /// </summary>
    public void AddUpdateHandler(UpdateHandler handler)
    {
        mUpdateHandlers.Add(handler);
    }

    public void RemoveUpdateHandler(UpdateHandler handler)
    {
        mUpdateHandlers.RemoveAll(delegate(UpdateHandler item) { return item == handler; });
    }
    #endregion

    #region Timer
    /// <summary>
    /// The handler is called every interval seconds, the first time one interval after this
    /// call. A count above 0 removes it after that many calls; -1 repeats until it is removed.
    /// </summary>
    public void AddTimerHandler(VoidEventHandler handler, float interval, int count = -1)
    {
        TimerItem timer = new TimerItem();
        timer.handler = handler;
        timer.interval = interval;
        timer.count = count;
        mTimers.Add(timer);
    }

    public void RemoveTimerHandler(VoidEventHandler handler)
    {
        TimerItem[] timers = mTimers.ToArray();
        for (int i = 0; i < timers.Length; i++)
        {
            if (timers[i].handler == handler)
            {
                RemoveTimer(timers[i]);
            }
        }
    }

    private void RemoveTimer(TimerItem timer)
    {
        timer.removed = true;
        mTimers.Remove(timer);
    }
    #endregion

    #region Delay Call
    /// <summary>
    /// The handler is called once, delay seconds from now.
    /// </summary>
    public void DelayCall(VoidEventHandler handler, float delay)
    {
        DelayItem item = new DelayItem();
        item.voidHandler = handler;
        item.delay = delay;
        mDelayCalls.Add(item);
    }

    /// <summary>
    /// The handler is called once, delay seconds from now, with data.
    /// </summary>
    public void DelayCall(EventHandler handler, float delay, object data = null)
    {
        DelayItem item = new DelayItem();
        item.handler = handler;
        item.data = data;
        item.delay = delay;
        mDelayCalls.Add(item);
    }

    public void RemoveDelayCall(VoidEventHandler handler)
    {
        DelayItem[] delays = mDelayCalls.ToArray();
        for (int i = 0; i < delays.Length; i++)
        {
            if (delays[i].voidHandler != null && delays[i].voidHandler == handler)
            {
                delays[i].removed = true;
                mDelayCalls.Remove(delays[i]);
            }
        }
    }

    public void RemoveDelayCall(EventHandler handler)
    {
        DelayItem[] delays = mDelayCalls.ToArray();
        for (int i = 0; i < delays.Length; i++)
        {
            if (delays[i].handler != null && delays[i].handler == handler)
            {
                delays[i].removed = true;
                mDelayCalls.Remove(delays[i]);
            }
        }
    }

    /// <summary>
    /// Queues the handler for the next Update. Safe to call from any thread, so worker threads
    /// hand their results to the main thread through it.
    /// </summary>
    public void DelayCallNextFrame(EventHandler handler, object data)
    {
        NextFrameItem item = new NextFrameItem();
        item.handler = handler;
        item.data = data;
        lock (mLock)
        {
            mNextFrameCalls.Add(item);
        }
    }
    #endregion

    #region Destroy
    public void Destroy()
    {
        for (int i = 0; i < mTimers.Count; i++)
        {
            mTimers[i].removed = true;
        }
        for (int i = 0; i < mDelayCalls.Count; i++)
        {
            mDelayCalls[i].removed = true;
        }
        mUpdateHandlers.Clear();
        mTimers.Clear();
        mDelayCalls.Clear();
        lock (mLock)
        {
            mNextFrameCalls.Clear();
        }
    }
    #endregion
}
