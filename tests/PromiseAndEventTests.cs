/*
 * Exercises the promise library and SafeEvent with hand-settled Deferred objects, so only the
 * delayed-work test starts the game and steps frames. Callbacks record into lists or locals, and
 * each assertion shows which callbacks ran and in what order.
 */
using System;
using System.Collections.Generic;
using cydarel.Promises;
using cydarel.Utilities;
using Xunit;

namespace Crossing.Tests
{
    public class PromiseAndEventTests : GameTest
    {
        [Fact]
        public void ThenChainsOnTheReturnedPromiseAndFailSkipsToTheError()
        {
            var first = new Deferred<int>();
            var second = new Deferred();
            var seen = new List<object>();
            // The second Then waits on the promise returned by the first callback, so nothing
            // after 3 is recorded until second settles.
            first.Promise.Then(v => { seen.Add(v); return second.Promise; })
                .Then(() => seen.Add("after second"))
                .Fail(e => seen.Add("fail " + e))
                .Finally(() => seen.Add("finally"));

            first.Resolve(3);
            Assert.Equal(new object[] { 3 }, seen);
            // Rejecting second skips the Then and runs Fail and then Finally; the later Resolve
            // adds nothing since that promise has already settled.
            second.Reject("lost");
            second.Resolve();
            Assert.Equal(new object[] { 3, "fail lost", "finally" }, seen);
        }

        [Fact]
        public void AllWaitsForEveryPromiseAndRejectsOnTheFirstError()
        {
            var a = new Deferred();
            var b = new Deferred();
            object result = null;
            Promise.All(a.Promise, b.Promise).Then(v => { result = v; return null; });
            a.Resolve(1);
            Assert.Null(result);
            b.Resolve(2);
            Assert.Equal(new object[] { 1, 2 }, (object[])result);

            object error = null;
            // A promise rejected up front makes All fail at once, though the other promise never
            // settles.
            Promise.All(Promise.Reject("no"), new Deferred().Promise).Fail(e => error = e);
            Assert.Equal("no", error);
        }

        [Fact]
        public void ACallbackThatThrowsRejectsItsPromise()
        {
            var d = new Deferred();
            object error = null;
            d.Promise.Then(() => throw new InvalidOperationException("boom")).Fail(e => error = e);
            d.Resolve();
            Assert.IsType<InvalidOperationException>(error);
        }

        [Fact]
        public void DelayedWorkRunsAfterItsDelayInGameTime()
        {
            Start();
            bool ran = false, resolved = false;
            // Twenty frames fall short of the half-second delay and fifteen more pass it; the
            // returned promise resolves after the work has run.
            PromiseFactory.StartNewDelayed(0.5f, () => ran = true).Then(() => resolved = true);
            Example.Game.Frames(20);
            Assert.False(ran);
            Example.Game.Frames(15);
            Assert.True(ran);
            Assert.True(resolved);
        }

        [Fact]
        public void SafeEventAddsAUniqueListenerOnceAndKeepsGoingPastAThrowingOne()
        {
            var e = new SafeEvent<int>();
            var seen = new List<string>();
            Action<int> record = v => seen.Add("record " + v);
            Action<int> remover = null;
            remover = v => { seen.Add("remover"); e.RemoveListener(remover); };
            e.AddListener(v => throw new Exception("listener failed"));
            // Adding record twice with true keeps one copy; the throwing listener does not stop
            // the others, and remover takes itself out during the first Invoke, so the second
            // Invoke only records.
            e.AddListener(record, true);
            e.AddListener(record, true);
            e.AddListener(remover);

            e.Invoke(1);
            e.Invoke(2);

            Assert.Equal(new[] { "record 1", "remover", "record 2" }, seen);
        }
    }
}
