/*
 * Checks RNG.Random's drawing calls, which fill the array passed in and return how many values
 * they wrote. The tests cover ranges, uniqueness, exception lists and the library's error when too
 * few values are left. The class joins the "Random" collection, so RandomFixture's CreateRandom
 * has run first.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[Collection("Random")]
public class RandomTests
{
    [Fact]
    public void UniqueDrawsAreDistinctAndInRange()
    {
        int[] numbers = new int[10];
        // Ten unique draws from 1..10 must form a permutation of that range.
        Assert.Equal(10, RNG.Random.GetUniqueRandomNumbers(1, 10, 10, numbers));
        Assert.Equal(Enumerable.Range(1, 10), numbers.OrderBy(n => n));
    }

    [Fact]
    public void NonUniqueDrawsRepeatWithinRange()
    {
        int[] numbers = new int[50];
        // Fifty draws from only three values must repeat, by pigeonhole.
        Assert.Equal(50, RNG.Random.GetNonUniqueRandomNumbers(1, 3, 50, numbers));
        Assert.All(numbers, n => Assert.InRange(n, 1, 3));
        Assert.True(numbers.Distinct().Count() < 50);
    }

    [Fact]
    public void ExceptionDrawsNeverReturnAnException()
    {
        int[] exceptions = { 1, 2 };
        int[] unique = new int[3];
        // Excluding 1 and 2 from 1..5 leaves exactly 3, 4 and 5; excluding them from 1..3 leaves
        // only 3.
        RNG.Random.GetExceptionUniqueRandomNumbers(1, 5, 3, unique, exceptions, 2);
        Assert.Equal(new[] { 3, 4, 5 }, unique.OrderBy(n => n));

        int[] repeated = new int[30];
        RNG.Random.GetExceptionNonUniqueRandomNumbers(1, 3, 30, repeated, exceptions, 2);
        Assert.All(repeated, n => Assert.Equal(3, n));
    }

    [Fact]
    public void OrderedListHoldsTheWholeRangeOnce()
    {
        int[] numbers = new int[20];
        // -5..14 inclusive holds exactly 20 values.
        Assert.Equal(20, RNG.Random.GetOrderedList(-5, 14, numbers));
        Assert.Equal(Enumerable.Range(-5, 20), numbers.OrderBy(n => n));
    }

    [Fact]
    public void TooFewValuesThrowTheLibrarysError()
    {
        int[] numbers = new int[4];
        Assert.Throws<Exception>(() => RNG.Random.GetUniqueRandomNumbers(1, 3, 4, numbers));
        // 1..4 minus two exceptions leaves two values, which is fewer than the three asked for.
        Assert.Throws<Exception>(() => RNG.Random.GetExceptionUniqueRandomNumbers(1, 4, 3, numbers, new[] { 1, 2 }, 2));
        // Exceptions that leave no value end in the error instead of drawing for ever.
        Task draw = Task.Run(() => RNG.Random.GetExceptionNonUniqueRandomNumbers(1, 2, 1, numbers, new[] { 1, 2 }, 2));
        // WaitAny returns 0 when the draw ends within 5 seconds and -1 on timeout.
        Assert.Equal(0, Task.WaitAny(new[] { draw }, TimeSpan.FromSeconds(5)));
        // The faulted task wraps the library's plain Exception inside an AggregateException.
        Assert.IsType<Exception>(draw.Exception.InnerException);
    }

    [Fact]
    public void ExitRandomStopsTheBackgroundThread()
    {
        object random = typeof(RNG.Random).GetField("_random", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // _random is a static field holding an instance, and the thread is read from that
        // instance's _randomThread.
        Thread thread = (Thread)typeof(RNG.Random).GetField("_randomThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(random);
        RNG.Random.ExitRandom();
        Assert.True(thread.Join(TimeSpan.FromSeconds(2)));
    }
}
