/*
 * Unit tests for UpdateManager's frame-driven timers and delayed calls, and for
 * TypeHelper.ChangeType converting text and server values into typed fields. Each scheduling test
 * disposes the singleton first and then drives time only through explicit Update(seconds) calls,
 * so every firing can be traced from the deltas. The thread test queues work from a worker and
 * checks that it runs on the thread that calls Update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;

public class SupportTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this counter starts at 0 in every test.
    /// </summary>
    private int mTicks;

    private void Tick()
    {
        mTicks++;
    }

    private class Sample
    {
        public int id;
        public float rate;
        public string name;
        public List<int> ids;
        public int[] slots;
    }

    [Fact]
    public void TimerFiresEveryIntervalUntilRemovedOrCountIsUsed()
    {
        UpdateManager.DisposeInstance();
        UpdateManager manager = UpdateManager.GetInstance();
        int counted = 0;
        // A count of -1 keeps the timer firing until it is removed.
        manager.AddTimerHandler(Tick, 1f, -1);
        // Fires every 0.5 s for two calls: at 0.5 and 1.0 s, so the 1 s step at 117 adds none.
        manager.AddTimerHandler(delegate() { counted++; }, 0.5f, 2);

        // Trace: 0.5 s leaves Tick short of its 1 s interval, 1.0 s fires it, 2.0 s fires it
        // again.
        manager.Update(0.5f);
        Assert.Equal(0, mTicks);
        manager.Update(0.5f);
        Assert.Equal(1, mTicks);
        manager.Update(1f);
        Assert.Equal(2, mTicks);
        Assert.Equal(2, counted);

        // A new delegate for the same method removes the timer.
        manager.RemoveTimerHandler(new VoidEventHandler(Tick));
        manager.Update(1f);
        manager.Update(1f);
        Assert.Equal(2, mTicks);
        Assert.Equal(2, counted);
    }

    [Fact]
    public void DelayCallRunsOnceAfterItsDelayUnlessRemoved()
    {
        UpdateManager.DisposeInstance();
        UpdateManager manager = UpdateManager.GetInstance();
        object received = null;
        manager.DelayCall(Tick, 1f);
        manager.DelayCall(delegate(object data) { received = data; }, 1f, "shop");

        // 0.6 + 0.6 = 1.2 s passes the 1 s delay, so both calls run on the second update and never
        // again.
        manager.Update(0.6f);
        Assert.Equal(0, mTicks);
        Assert.Null(received);
        manager.Update(0.6f);
        Assert.Equal(1, mTicks);
        Assert.Equal("shop", received);
        manager.Update(2f);
        Assert.Equal(1, mTicks);

        manager.DelayCall(Tick, 1f);
        // Removing before the delay elapses cancels the call, so 2 s later mTicks is unchanged.
        manager.RemoveDelayCall(Tick);
        manager.Update(2f);
        Assert.Equal(1, mTicks);
    }

    [Fact]
    public void DelayCallNextFrameFromAnotherThreadRunsOnTheNextUpdate()
    {
        UpdateManager.DisposeInstance();
        UpdateManager manager = UpdateManager.GetInstance();
        object received = null;
        int thread = 0;
        bool second = false;
        Thread worker = new Thread(delegate()
        {
            manager.DelayCallNextFrame(delegate(object data)
            {
                received = data;
                thread = Environment.CurrentManagedThreadId;
                manager.DelayCallNextFrame(delegate(object d) { second = true; }, null);
            }, 0.4f);
        });
        worker.Start();
        // Join guarantees the call is queued before the first Update.
        worker.Join();
        Assert.Null(received);

        manager.Update(0.02f);
        Assert.Equal(0.4f, received);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
        // A call queued while the queue runs waits for the following frame.
        Assert.False(second);
        manager.Update(0.02f);
        Assert.True(second);
    }

    [Fact]
    public void ChangeTypeFillsFieldsFromXmlTextAndServerValues()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(12, TypeHelper.ChangeType("12", typeof(int)));
            Assert.Equal(1.5f, TypeHelper.ChangeType("1.5", typeof(float)));
            Assert.Equal(3, TypeHelper.ChangeType(3.0, typeof(int)));
            Assert.Equal("7", TypeHelper.ChangeType(7, typeof(string)));

            ASObject value = new ASObject();
            value["id"] = 5;
            value["rate"] = 0.25;
            value["name"] = "hero";
            // Mixed int, double and string elements all convert to the list's int element type.
            value["ids"] = new object[] { 1, 2.0, "3" };
            value["slots"] = new object[] { 4, 5 };
            Sample sample = (Sample)TypeHelper.ChangeType(value, typeof(Sample));
            Assert.Equal(5, sample.id);
            Assert.Equal(0.25f, sample.rate);
            Assert.Equal("hero", sample.name);
            Assert.Equal(new List<int> { 1, 2, 3 }, sample.ids);
            Assert.Equal(new int[] { 4, 5 }, sample.slots);
        }
        finally
        {
            // Restoring the culture keeps later tests on this thread from running under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
