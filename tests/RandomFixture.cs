using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test class joins this collection, so the thread that RNG.Random.CreateRandom starts is
/// stopped once the last test has run and the run ends by itself.
/// </summary>
public sealed class RandomFixture : IDisposable
{
    public RandomFixture()
    {
        RNG.Random.CreateRandom();
    }

    public void Dispose()
    {
        RNG.Random.ExitRandom();
    }
}

[CollectionDefinition("Random")]
public class RandomCollection : ICollectionFixture<RandomFixture>
{
}
